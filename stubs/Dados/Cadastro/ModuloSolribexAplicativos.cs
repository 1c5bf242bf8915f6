// Stand-in for the Solribex platform: replaces the Solribex (platform) app's parameters
// (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;

/// <summary>The platform app's GPS parameters on the device.</summary>
public sealed class ParametrosAplicativoSolribex
{
    public string Porta { get; set; }

    public uint? Baudrate { get; set; }

    public TipoSensorPosicao? TipoAntena { get; set; }
}
