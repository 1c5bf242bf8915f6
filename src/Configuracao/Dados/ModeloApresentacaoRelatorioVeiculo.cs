/*
 * Builds the totals for a vehicle job report. When run with a job identity, it asks the message
 * bus for the current device session. It then asks for that job's work sessions under the vehicle
 * application type and for the job's name. Each session's indicators are folded into a single
 * IndicadoresVeiculo: some are summed, some keep the last reported value, one takes the maximum
 * and one is averaged. The report's bindable properties raise PropertyChanged only when their
 * value actually changes, and the back command pops this model off the navigation stack.
 */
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
    /// <summary>
    /// Starts as a fresh, empty identity and is replaced in OnRunStarting once a device session is
    /// found. Its IdentidadeDispositivo keys both later bus queries.
    /// </summary>
    private IdentidadeSessaoDoDispositivo identidadeSessaoDoDispositivo;

    public ModeloApresentacaoRelatorioVeiculo(Bus bus, MessageDialog messageDialog, NavigationController navigationController, SynchronizationContext synchronizationContext)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        NavigationController = navigationController;
        identidadeSessaoDoDispositivo = new IdentidadeSessaoDoDispositivo();
        SynchronizationContext = synchronizationContext;
        Indicadores = new IndicadoresVeiculo();
        // The back command is wrapped in SynchronizedCommand with SynchronizationBehavior.Disable.
        // It pops this model with the IdentidadeTrabalho type argument.
        ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync<IdentidadeTrabalho>(this), SynchronizationBehavior.Disable, true);
    }

    private ICommand? comandoVoltar;
    public ICommand? ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            // Returning early on an equal value skips both the assignment and a redundant
            // PropertyChanged for bound views.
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
            // The comparison is ordinal, so strings that differ only in case or culture-equivalent
            // form still count as a change and raise a notification.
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

    /// <summary>
    /// The constructor assigns a real instance before any read, so default! only silences the
    /// nullable warning.
    /// </summary>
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

    /// <summary>
    /// The device session must come first because its device identity is needed by both later
    /// queries. If the session or the session list cannot be obtained, a dialog is shown and the
    /// method returns. Indicadores and the percentages are then left untouched.
    /// </summary>
    protected override async System.Threading.Tasks.Task OnRunStarting(IdentidadeTrabalho idTrabalho)
    {
        var consulta = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (!consulta.TryGetValue(out SessaoDoDispositivo sessaoDoDispositivo, out var avisoSessao))
        {
            await messageDialog.ShowAsync("Sessão do dispositivo não encontrada " + avisoSessao).WithSync();
            return;
        }
        identidadeSessaoDoDispositivo = sessaoDoDispositivo.Identidade;
        // Pairs the requested job with the vehicle application type to form the key the work
        // session query filters by.
        IdentidadeTrabalhoPorAplicacao idTrabalhoPorAplicacao = new(idTrabalho, FabricaIdentidadeTipoAplicacao.Veiculo);
        var consultaSessoesDeTrabalho = await bus.Send(new ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(identidadeSessaoDoDispositivo.IdentidadeDispositivo, idTrabalhoPorAplicacao, 0, 100, false)).WithSync();
        if (!consultaSessoesDeTrabalho.TryGetValue(out Solribex.Framework.Modelo.Consulta.PaginaResultado<SessaoDeTrabalho>? paginaSessoesDeTrabalho, out var avisoSessoesDeTrabalho))
        {
            await messageDialog.ShowAsync("Sessões de trabalho não encontradas " + avisoSessoesDeTrabalho).WithSync();
            return;
        }
        var consultaTrabalho = await bus.Send(new ObterTrabalho(identidadeSessaoDoDispositivo.IdentidadeDispositivo, idTrabalho)).WithSync();
        // A failure here is silently ignored, and NomeDoTrabalho keeps its previous value, an
        // empty string on a first run.
        if (consultaTrabalho.TryGetValue(out Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.Trabalho? trabalho, out var _))
        {
            NomeDoTrabalho = trabalho.Nome;
        }
        // Assigning a new zeroed instance means a repeated run starts from zero instead of adding
        // onto totals from an earlier run.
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
        // If the page holds no items, the loop is skipped, every total stays 0 and the mean speed
        // falls to 0.
        SessaoDeTrabalho[] sessoesDeTrabalho = paginaSessoesDeTrabalho.Itens!.ToArray();
        float velocidadeMedia = 0;
        int countVelocidadeMedia = 0;
        foreach (SessaoDeTrabalho sessaoDeTrabalho in sessoesDeTrabalho)
        {
            IndicadoresVeiculo indicadoresSessao = new();
            // A fresh object per session keeps one session's values from leaking into the next.
            // SubstituirValores fills it from that session's indicator list.
            indicadoresSessao.SubstituirValores(sessaoDeTrabalho.ColecaoValorIndicador.ListaIndicadores, false);
            // Contour area, area without application and contour perimeter are overwritten rather
            // than summed, so the last session with a non-null value wins. For example,
            // AreaContorno values of 10, null and 12 leave 12.
            if (indicadoresSessao.AreaContorno is not null)
                Indicadores.AreaContorno = (float)indicadoresSessao.AreaContorno;
            if (indicadoresSessao.AreaSemAplicar is not null)
                Indicadores.AreaSemAplicar = (float)indicadoresSessao.AreaSemAplicar;
            // Additive indicators are summed across sessions, with a null counting as 0. For
            // example, AreaTrabalhada values of 3.5, null and 2 give 5.5.
            Indicadores.AreaSobreaplicada = Indicadores.AreaSobreaplicada + (indicadoresSessao.AreaSobreaplicada ?? 0);
            Indicadores.AreaTrabalhada = Indicadores.AreaTrabalhada + (indicadoresSessao.AreaTrabalhada ?? 0);
            Indicadores.AreaTrabalhadaNoContorno = Indicadores.AreaTrabalhadaNoContorno + (indicadoresSessao.AreaTrabalhadaNoContorno ?? 0);
            Indicadores.DistanciaAplicada = Indicadores.DistanciaAplicada + (indicadoresSessao.DistanciaAplicada ?? 0);
            Indicadores.DistanciaPercorrida = Indicadores.DistanciaPercorrida + (indicadoresSessao.DistanciaPercorrida ?? 0);
            if (indicadoresSessao.PerimetroContorno is not null)
                Indicadores.PerimetroContorno = (float)indicadoresSessao.PerimetroContorno;
            Indicadores.TempoParado = Indicadores.TempoParado + (indicadoresSessao.TempoParado ?? 0);
            Indicadores.TempoTrabalhando = Indicadores.TempoTrabalhando + (indicadoresSessao.TempoTrabalhando ?? 0);
            Indicadores.TempoTranslado = Indicadores.TempoTranslado + (indicadoresSessao.TempoTranslado ?? 0);
            // Keeps the highest maximum speed seen, with nulls read as 0. For example, values of
            // 40, null and 55 give 55.
            Indicadores.VelocidadeMaxima = Math.Max(Indicadores.VelocidadeMaxima ?? 0, indicadoresSessao.VelocidadeMaxima ?? 0);
            // Only sessions that report a mean speed enter the average, and each counts equally
            // regardless of its time or distance. For example, values of 20, null and 30 give (20
            // + 30) / 2 = 25.
            if (indicadoresSessao.VelocidadeMedia is not null)
            {
                velocidadeMedia += (float)indicadoresSessao.VelocidadeMedia;
                countVelocidadeMedia++;
            }
        }
        // The zero-count guard avoids a float 0/0, which would produce NaN, when no session
        // reported a mean speed.
        Indicadores.VelocidadeMedia = countVelocidadeMedia!=0? (velocidadeMedia/countVelocidadeMedia) : 0;
        // Called last, so it sees the final totals.
        GerarPorcentagem();
    }
}
