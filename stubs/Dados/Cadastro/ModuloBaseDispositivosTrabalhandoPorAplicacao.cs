// Stand-in for the Solribex platform: replaces a device working on an application's job, with the layers of what it
// recorded (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao).
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;

public sealed class DispositivoTrabalhandoPorAplicacao
{
    public ColecaoGeometria ColecaoApontamentoAlarme { get; } = new();

    public ColecaoGeometria ColecaoApontamentoAlarmeResumido { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaPontual { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaPontualResumida { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaIntermitente { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaIntermitenteResumida { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaContinua { get; } = new();

    public ColecaoGeometria ColecaoTelemetriaContinuaResumida { get; } = new();
}

/// <summary>One layer of what the device recorded: how it is painted and whether it shows.</summary>
public sealed class ColecaoGeometria
{
    public LegendWithPaint Legenda { get; set; }

    public bool Visivel { get; set; } = true;
}
