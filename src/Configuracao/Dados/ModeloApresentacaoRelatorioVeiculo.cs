#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Dominio.Mensagens.ModuloOperacao;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public partial class ModeloApresentacaoRelatorioVeiculo : PresentationModelBase<IdentidadeTrabalho, Void>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;
    private IdentidadeSessaoDoDispositivo identidadeSessaoDoDispositivo;

    public ModeloApresentacaoRelatorioVeiculo(Bus bus, MessageDialog messageDialog, NavigationController navigationController, SynchronizationContext synchronizationContext)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        NavigationController = navigationController;
        identidadeSessaoDoDispositivo = new IdentidadeSessaoDoDispositivo();
        SynchronizationContext = synchronizationContext;
        Indicadores = new IndicadoresVeiculo();
        ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync<IdentidadeTrabalho>(this), SynchronizationBehavior.Disable, true);
    }

    private ICommand? comandoVoltar;
    public ICommand? ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value)) return;
            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    public NavigationController NavigationController { get; }
    public SynchronizationContext SynchronizationContext { get; }

    private string trabalhadoPorcentagem = string.Empty;
    public string TrabalhadoPorcentagem
    {
        get => trabalhadoPorcentagem;
        private set
        {
            if (string.Equals(trabalhadoPorcentagem, value, StringComparison.Ordinal)) return;
            trabalhadoPorcentagem = value;
            OnPropertyChanged(nameof(TrabalhadoPorcentagem));
        }
    }

    private string emTransladoPorcentagem = string.Empty;
    public string EmTransladoPorcentagem
    {
        get => emTransladoPorcentagem;
        private set
        {
            if (string.Equals(emTransladoPorcentagem, value, StringComparison.Ordinal)) return;
            emTransladoPorcentagem = value;
            OnPropertyChanged(nameof(EmTransladoPorcentagem));
        }
    }

    private string paradoPorcentagem = string.Empty;
    public string ParadoPorcentagem
    {
        get => paradoPorcentagem;
        private set
        {
            if (string.Equals(paradoPorcentagem, value, StringComparison.Ordinal)) return;
            paradoPorcentagem = value;
            OnPropertyChanged(nameof(ParadoPorcentagem));
        }
    }

    private string nomeDoTrabalho = string.Empty;
    public string NomeDoTrabalho
    {
        get => nomeDoTrabalho;
        private set
        {
            if (string.Equals(nomeDoTrabalho, value, StringComparison.Ordinal)) return;
            nomeDoTrabalho = value;
            OnPropertyChanged(nameof(NomeDoTrabalho));
        }
    }

    private IndicadoresVeiculo indicadores = default!;
    public IndicadoresVeiculo Indicadores
    {
        get => indicadores;
        private set
        {
            if (Equals(indicadores, value)) return;
            indicadores = value;
            OnPropertyChanged(nameof(Indicadores));
        }
    }

    protected override async System.Threading.Tasks.Task OnRunStarting(IdentidadeTrabalho idTrabalho)
    {
        var consulta = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (!consulta.TryGetValue(out SessaoDoDispositivo sessaoDoDispositivo, out var aviso1))
        {
            await messageDialog.ShowAsync("Sessão do dispositivo não encontrada " + aviso1).WithSync();
            return;
        }
        identidadeSessaoDoDispositivo = sessaoDoDispositivo.Identidade;
        IdentidadeTrabalhoPorAplicacao idTrabalhoPorAplicacao = new(idTrabalho, FabricaIdentidadeTipoAplicacao.Veiculo);
        var consulta2 = await bus.Send(new ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(identidadeSessaoDoDispositivo.IdentidadeDispositivo, idTrabalhoPorAplicacao, 0, 100, false)).WithSync();
        if (!consulta2.TryGetValue(out Solribex.Framework.Modelo.Consulta.PaginaResultado<SessaoDeTrabalho>? sessaoTrabalho, out var aviso2))
        {
            await messageDialog.ShowAsync("Sessões de trabalho não encontradas " + aviso2).WithSync();
            return;
        }
        var consulta3 = await bus.Send(new ObterTrabalho(identidadeSessaoDoDispositivo.IdentidadeDispositivo, idTrabalho)).WithSync();
        if (consulta3.TryGetValue(out Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.Trabalho? trabalho, out var _))
        {
            NomeDoTrabalho = trabalho.Nome;
        }
        Indicadores = 
            new()
            {
                AreaContorno = 0,
                AreaSemAplicar = 0,
                AreaSobreaplicada = 0,
                AreaTrabalhada = 0,
                AreaTrabalhadaNoContorno = 0,
                DistanciaAplicada = 0,
                DistanciaPercorrida = 0,
                PerimetroContorno = 0,
                TempoParado = 0,
                TempoTrabalhando = 0,
                TempoTranslado = 0,
                VelocidadeMaxima = 0,
                VelocidadeMedia = 0,
            };
        SessaoDeTrabalho[] sessaoesDeTrabalho = sessaoTrabalho.Itens!.ToArray();
        float velocidadeMedia = 0;
        int countVelocidadeMedia = 0;
        foreach (SessaoDeTrabalho sessaoDeTrabalho in sessaoesDeTrabalho)
        {
            IndicadoresVeiculo indicadores = new();
            indicadores.SubstituirValores(sessaoDeTrabalho.ColecaoValorIndicador.ListaIndicadores, false);
            if (indicadores.AreaContorno is not null)
                Indicadores.AreaContorno = (float)indicadores.AreaContorno;
            if (indicadores.AreaSemAplicar is not null)
                Indicadores.AreaSemAplicar = (float)indicadores.AreaSemAplicar;
            Indicadores.AreaSobreaplicada = Indicadores.AreaSobreaplicada + (indicadores.AreaSobreaplicada ?? 0);
            Indicadores.AreaTrabalhada = Indicadores.AreaTrabalhada + (indicadores.AreaTrabalhada ?? 0);
            Indicadores.AreaTrabalhadaNoContorno = Indicadores.AreaTrabalhadaNoContorno + (indicadores.AreaTrabalhadaNoContorno ?? 0);
            Indicadores.DistanciaAplicada = Indicadores.DistanciaAplicada + (indicadores.DistanciaAplicada ?? 0);
            Indicadores.DistanciaPercorrida = Indicadores.DistanciaPercorrida + (indicadores.DistanciaPercorrida ?? 0);
            if (indicadores.PerimetroContorno is not null)
                Indicadores.PerimetroContorno = (float)indicadores.PerimetroContorno;
            Indicadores.TempoParado = Indicadores.TempoParado + (indicadores.TempoParado ?? 0);
            Indicadores.TempoTrabalhando = Indicadores.TempoTrabalhando + (indicadores.TempoTrabalhando ?? 0);
            Indicadores.TempoTranslado = Indicadores.TempoTranslado + (indicadores.TempoTranslado ?? 0);
            Indicadores.VelocidadeMaxima = Math.Max(Indicadores.VelocidadeMaxima ?? 0, indicadores.VelocidadeMaxima ?? 0);
            if (indicadores.VelocidadeMedia is not null)
            {
                velocidadeMedia += (float)indicadores.VelocidadeMedia;
                countVelocidadeMedia++;
            }
        }
        Indicadores.VelocidadeMedia = countVelocidadeMedia!=0? (velocidadeMedia/countVelocidadeMedia) : 0;
        GerarPorcentagem();
    }
}
