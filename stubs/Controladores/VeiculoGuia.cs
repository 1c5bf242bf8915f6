// Stand-in for the Solribex platform: replaces the guide's application model, one instance
// (Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia).
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Controladores.Mensagens.ComandosControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;

public sealed class ModeloAplicacaoControladorVeiculoGuia : ModeloAplicacaoControladorVeiculo
{
    public ModeloAplicacaoControladorVeiculoGuia(Bus bus)
        : base(bus)
    {
        ComandoRealinharEsquerda = Comando(id => new RealinharLinhas(id, Direcao.Esquerda));
        ComandoRealinharDireita = Comando(id => new RealinharLinhas(id, Direcao.Direita));
        ComandoRealinharCentro = Comando(id => new RealinharLinhas(id, Direcao.Centro));
        ComandoRealinharZero = Comando(id => new RealinharLinhas(id, Direcao.Zero));
        ComandoRealinharBordaduraFrente = Comando(id => new RealinharBordadura(id, Direcao.Frente));
        ComandoRealinharBordaduraTraz = Comando(id => new RealinharBordadura(id, Direcao.Traz));
        ComandoRealinharBordaduraEsquerda = Comando(id => new RealinharBordadura(id, Direcao.Esquerda));
        ComandoRealinharBordaduraDireita = Comando(id => new RealinharBordadura(id, Direcao.Direita));
        ComandoRealinharBordaduraCentro = Comando(id => new RealinharBordadura(id, Direcao.Centro));
        ComandoRealinharBordaduraRealinhar = Comando(id => new RealinharBordadura(id, Direcao.Realinhar));
        ComandoManobraEsquerda = Comando(id => new Manobrar(id, Direcao.Esquerda));
        ComandoManobraDireita = Comando(id => new Manobrar(id, Direcao.Direita));
        ComandoImportarBordadura = new SynchronizedCommand(parametro => parametro is GeoPolygon2D bordadura
            ? Enviar(new ImportarBordadura(TrabalhoSelecionado?.Identidade, bordadura))
            : Task.CompletedTask);
        ComandoImportarLinhas = new SynchronizedCommand(parametro => parametro is GeoPolyLine2D[] linhas
            ? Enviar(new ImportarLinhas(TrabalhoSelecionado?.Identidade, linhas))
            : Task.CompletedTask);
    }

    /// <summary>The guide lines' origin (point A), as the zone positions are taken relative to; null before the start.</summary>
    public UtmZoneRelative PontoA { get => field; private set => Definir(ref field, value); }

    public IndicadoresVeiculo Indicadores { get; } = new();

    public IndicadoresVeiculo IndicadoresParaTela { get; } = new();

    public ICommand ComandoRealinharEsquerda { get; }

    public ICommand ComandoRealinharDireita { get; }

    public ICommand ComandoRealinharCentro { get; }

    public ICommand ComandoRealinharZero { get; }

    public ICommand ComandoRealinharBordaduraFrente { get; }

    public ICommand ComandoRealinharBordaduraTraz { get; }

    public ICommand ComandoRealinharBordaduraEsquerda { get; }

    public ICommand ComandoRealinharBordaduraDireita { get; }

    public ICommand ComandoRealinharBordaduraCentro { get; }

    public ICommand ComandoRealinharBordaduraRealinhar { get; }

    public ICommand ComandoManobraEsquerda { get; }

    public ICommand ComandoManobraDireita { get; }

    /// <summary>Its parameter is the border, a <see cref="GeoPolygon2D"/>.</summary>
    public ICommand ComandoImportarBordadura { get; }

    /// <summary>Its parameter is the lines, a <see cref="GeoPolyLine2D"/> array.</summary>
    public ICommand ComandoImportarLinhas { get; }

    protected override void AoCarregarStatus(StatusControlador status)
    {
        PontoA = new UtmZoneRelative(status.PontoA);
        Indicadores.SubstituirValores(status.Indicadores, true);
        IndicadoresParaTela.SubstituirValores(status.Indicadores, true);
    }

    private SynchronizedCommand Comando(Func<IdentidadeTrabalho, IMensagem<AvisosControlador>> comando)
        => new(() => Enviar(comando(TrabalhoSelecionado?.Identidade)));
}
