// Stand-in for the Solribex platform: replaces the old GPS configuration screen's base
// (Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Configuracao.GPS).
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Configuracao.GPS;

/// <summary>Loads the configuration when it starts (and on <see cref="ComandoInicializarDados"/>); <see cref="ComandoAlterarSensorPreciso"/> applies it.</summary>
public abstract class ModeloApresentacaoConfiguracaoGpsOld : PresentationModelBase<Void, Void>
{
    protected ModeloApresentacaoConfiguracaoGpsOld(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        MonitorDispositivos monitorDispositivos,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
        SerialPortFactory serialPortFactory)
    {
        Bus = bus;
        MessageDialog = messageDialog;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        ListaPortasSeriais = serialPortFactory.GetPortNames();
        ComandoInicializarDados = new SynchronizedCommand(InicializarDadosConfiguracaoGps);
        ComandoAlterarSensorPreciso = new SynchronizedCommand(TaskAlterarSensorPreciso);
    }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    public string[] ListaPortasSeriais { get; }

    public string PortaSerialSelecionada { get => field; set => Definir(ref field, value); } = string.Empty;

    public TipoSensorPosicao TipoAntenaSelecionado { get => field; set => Definir(ref field, value); }

    public uint BaundrateSelecionado { get => field; set => Definir(ref field, value); }

    public ICommand ComandoInicializarDados { get; }

    public ICommand ComandoAlterarSensorPreciso { get; }

    protected Bus Bus { get; }

    protected MessageDialog MessageDialog { get; }

    protected virtual Task InicializarDadosConfiguracaoGps() => Task.CompletedTask;

    protected virtual Task TaskAlterarSensorPreciso() => Task.CompletedTask;

    protected override Task OnRunStarting(Void input) => InicializarDadosConfiguracaoGps();

    private void Definir<T>(ref T campo, T valor, [CallerMemberName] string propriedade = null)
    {
        if (!EqualityComparer<T>.Default.Equals(campo, valor))
        {
            campo = valor;
            OnPropertyChanged(propriedade);
        }
    }
}
