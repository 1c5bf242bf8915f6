/*
 * Drives the 3D guidance-map screen: bindable flags for four pop-up menus (line realign, border
 * realign, manoeuvre, view), commands that forward button presses to the vehicle guidance
 * controller, and a shapefile import. One shared stopwatch closes menus on its own: opening a menu
 * starts a background wait that clears its flag after the timeout, each forwarded command restarts
 * the timer, and closing a menu resets it. Import needs a .shp and a .dbf with the same base name,
 * chosen one at a time, before a load command parses them for the controller. Newly added working
 * devices get their map legends from fields held here.
 */
using System;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;
using Solribex.Mathematics.Model;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Mathematics.Model.Legends;
using System.Collections.Generic;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using System.Linq;
using System.Runtime.InteropServices;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia
{
    /// <summary>
    /// Takes no input and yields no output (Void, Void); its real work happens through bindings,
    /// commands and the device collection handler wired in the constructor.
    /// </summary>
    public class ModeloApresentacaoNavegacaoGuiaMapa3D : PresentationModelBase<Void, Void>
    {
        /// <summary>
        /// Timeout compared against the Seconds component of the shared stopwatch in
        /// RunInBackground; a menu closes once that component exceeds 5.
        /// </summary>
        private const int CloseMenuInSeconds = 5;

        /// <summary>
        /// Target of every forwarded command and of both shapefile imports; also exposed read-only
        /// below for binding.
        /// </summary>
        private readonly ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia;
        private readonly OpenFileDialog openFileDialog;
        private readonly MessageDialog messageDialog;
        private bool exibirRealinharLinhas;
        private bool exibirRealinharBordadura;
        private bool exibirManobra;
        private bool exibirMenuVista;
        /// <summary>
        /// Holds the file name (Item1) and open stream (Item2) from the dialog; null until a file
        /// is picked, and set back to null after an import attempt.
        /// </summary>
        private Tuple<string, System.IO.Stream>? shpFile;
        private Tuple<string, System.IO.Stream>? dbfFile;
        /// <summary>
        /// Obtém coleção de informações dos botões de Menú à direita da tela
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BotaoDireitaInfo> BotoesMenuDireita { get; } = [];

        private string nomeMenuAtual = string.Empty;
        public string NomeMenuAtual
        {
            get => nomeMenuAtual;
            set
            {
                // Ordinal comparison, so PropertyChanged is raised only when the text really
                // differs; the other properties below use the same guard with == or object.Equals.
                if (string.Equals(nomeMenuAtual, value, System.StringComparison.Ordinal))
                    return;
                nomeMenuAtual = value;
                OnPropertyChanged(nameof(NomeMenuAtual));
            }
        }

        private string nomeShpFile = string.Empty;
        public string NomeShpFile
        {
            get => nomeShpFile;
            set
            {
                if (string.Equals(nomeShpFile, value, System.StringComparison.Ordinal))
                    return;
                nomeShpFile = value;
                OnPropertyChanged(nameof(NomeShpFile));
            }
        }

        private string nomeDbfFile = string.Empty;
        public string NomeDbfFile
        {
            get => nomeDbfFile;
            set
            {
                if (string.Equals(nomeDbfFile, value, System.StringComparison.Ordinal))
                    return;
                nomeDbfFile = value;
                OnPropertyChanged(nameof(NomeDbfFile));
            }
        }


        /// <summary>
        /// Set once in the constructor; its device collection is where the legend handler is
        /// attached.
        /// </summary>
        private MonitorDispositivos monitorDispositivos;

        /// <summary>Monitor de dispositivos do ambiente do veículo</summary>
        public MonitorDispositivos MonitorDispositivos
        {
            get => monitorDispositivos;
            private set
            {
                if (object.Equals(monitorDispositivos, value))
                    return;
                monitorDispositivos = value;
                OnPropertyChanged(nameof(MonitorDispositivos));
            }
        }

        private bool showTitle;
        public bool ShowTitle
        {
            get => showTitle;
            set
            {
                if (showTitle == value)
                    return;
                showTitle = value;
                OnPropertyChanged(nameof(ShowTitle));
            }
        }

        /// <summary>
        /// True only after CheckIfFileCanBeLoaded accepts a matching .shp/.dbf pair; each file pick
        /// sets it back to false, and a successful import clears it again.
        /// </summary>
        private bool carregarShapeImportado;
        public bool CarregarShapeImportadoBoolean
        {
            get => carregarShapeImportado;
            set
            {
                if (carregarShapeImportado == value)
                    return;
                carregarShapeImportado = value;
                OnPropertyChanged(nameof(CarregarShapeImportadoBoolean));
            }
        }

        /// <summary>
        /// These legend instances are built once and shared by every device the collection handler
        /// processes, so a change to one affects all devices.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarme = new LegendaFixa(Colors.Red, new Paint(1, Colors.Red, true));
        
        /// <summary>
        /// Palette of four colours with three numeric arguments passed as they stand; used only for
        /// the summarised alarm collection.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarmeResumida = new LegendaCustomColorStrategy(new Color[] { Colors.Red, Colors.Yellow, Colors.Green, Colors.Blue },
                           0, 3, 1);

        private readonly LegendWithPaint legendaTelemetriaPontual = new LegendaFixa(Colors.Red,
                         new Paint(1, Colors.Red, true));

        private readonly LegendWithPaint legendaTelemetriaIntermitente = new LegendaFixa(Colors.Yellow, new Paint(1, Colors.Yellow, true));


        /// <summary>
        /// Assigned to the summarised continuous telemetry, which the handler also hides; the full
        /// continuous collection uses the next legend.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaContinuaResumida = new LegendaFixa(new Color(150, 118, 253, 158), 
                         new Paint(0, new Color(00, 118, 253, 158), true));

        private readonly LegendWithPaint legendaTelemetriaContinua = new LegendaFixa(new Color(150, 118, 253, 158), 
                         new Paint(0, new Color(150, 118, 253, 158), true));

        /// <summary>
        /// Single timer shared by all four menus: Restart extends the visible time, Reset stops it
        /// and ends any pending wait in RunInBackground.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch stopWatchOcultarMenu = new System.Diagnostics.Stopwatch();

        public bool ExibirRealinharLinhas
        {
            get => exibirRealinharLinhas;
            set {
                if (exibirRealinharLinhas == value)
                    return;
                exibirRealinharLinhas = value;
                OnPropertyChanged(nameof(ExibirRealinharLinhas));
                // Called after the event so the view already sees the new value; when true it
                // starts the auto-close wait, when false it resets the shared timer.
                OcultarMenuRealinharLinhas();
            }
        }

        public bool ExibirManobra
        {
            get => exibirManobra;
            set
            {
                if (exibirManobra == value)
                    return;
                exibirManobra = value;
                OnPropertyChanged(nameof(ExibirManobra));
                OcultarExibirManobra();
            }
        }

        public bool ExibirMenuVista
        {
            get => exibirMenuVista;
            set
            {
                if (exibirMenuVista == value)
                    return;
                exibirMenuVista = value;
                OnPropertyChanged(nameof(ExibirMenuVista));
                OcultarExibirMenuVista();
            }
        }

        public bool ExibirRealinharBordadura 
        { 
            get => exibirRealinharBordadura;
            set
            {
                if (exibirRealinharBordadura == value)
                    return;
                exibirRealinharBordadura = value;
                OnPropertyChanged(nameof(ExibirRealinharBordadura));
                OcultarExibirRealinharBordadura();
            }
        }

        private System.Windows.Input.ICommand comandoRealinharEsquerda;
        public System.Windows.Input.ICommand ComandoRealinharEsquerda
        {
            get => comandoRealinharEsquerda;
            set
            {
                if (object.Equals(comandoRealinharEsquerda, value))
                    return;
                comandoRealinharEsquerda = value;
                OnPropertyChanged(nameof(ComandoRealinharEsquerda));
            }
        }

        private System.Windows.Input.ICommand comandoCarregarShp;
        public System.Windows.Input.ICommand ComandoCarregarShp
        {
            get => comandoCarregarShp;
            set
            {
                if (object.Equals(comandoCarregarShp, value))
                    return;
                comandoCarregarShp = value;
                OnPropertyChanged(nameof(ComandoCarregarShp));
            }
        }

        private System.Windows.Input.ICommand comandoCarregarDbf;
        public System.Windows.Input.ICommand ComandoCarregarDbf
        {
            get => comandoCarregarDbf;
            set
            {
                if (object.Equals(comandoCarregarDbf, value))
                    return;
                comandoCarregarDbf = value;
                OnPropertyChanged(nameof(ComandoCarregarDbf));
            }
        }

        private System.Windows.Input.ICommand comandoCarregarBordaduraImportada;
        public System.Windows.Input.ICommand ComandoCarregarBordaduraImportada
        {
            get => comandoCarregarBordaduraImportada;
            set
            {
                if (object.Equals(comandoCarregarBordaduraImportada, value))
                    return;
                comandoCarregarBordaduraImportada = value;
                OnPropertyChanged(nameof(ComandoCarregarBordaduraImportada));
            }
        }

        private System.Windows.Input.ICommand comandoCarregarLinhasImportadas;
        public System.Windows.Input.ICommand ComandoCarregarLinhasImportadas
        {
            get => comandoCarregarLinhasImportadas;
            set
            {
                if (object.Equals(comandoCarregarLinhasImportadas, value))
                    return;
                comandoCarregarLinhasImportadas = value;
                OnPropertyChanged(nameof(ComandoCarregarLinhasImportadas));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharDireita;
        public System.Windows.Input.ICommand ComandoRealinharDireita
        {
            get => comandoRealinharDireita;
            set
            {
                if (object.Equals(comandoRealinharDireita, value))
                    return;
                comandoRealinharDireita = value;
                OnPropertyChanged(nameof(ComandoRealinharDireita));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharCentro;
        public System.Windows.Input.ICommand ComandoRealinharCentro
        {
            get => comandoRealinharCentro;
            set
            {
                if (object.Equals(comandoRealinharCentro, value))
                    return;
                comandoRealinharCentro = value;
                OnPropertyChanged(nameof(ComandoRealinharCentro));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharZero;
        public System.Windows.Input.ICommand ComandoRealinharZero
        {
            get => comandoRealinharZero;
            set
            {
                if (object.Equals(comandoRealinharZero, value))
                    return;
                comandoRealinharZero = value;
                OnPropertyChanged(nameof(ComandoRealinharZero));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraFrente;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraFrente
        {
            get => comandoRealinharBordaduraFrente;
            set
            {
                if (object.Equals(comandoRealinharBordaduraFrente, value))
                    return;
                comandoRealinharBordaduraFrente = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraFrente));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraTraz;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraTraz
        {
            get => comandoRealinharBordaduraTraz;
            set
            {
                if (object.Equals(comandoRealinharBordaduraTraz, value))
                    return;
                comandoRealinharBordaduraTraz = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraTraz));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraEsquerda;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraEsquerda
        {
            get => comandoRealinharBordaduraEsquerda;
            set
            {
                if (object.Equals(comandoRealinharBordaduraEsquerda, value))
                    return;
                comandoRealinharBordaduraEsquerda = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraEsquerda));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraDireita;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraDireita
        {
            get => comandoRealinharBordaduraDireita;
            set
            {
                if (object.Equals(comandoRealinharBordaduraDireita, value))
                    return;
                comandoRealinharBordaduraDireita = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraDireita));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraCentro;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraCentro
        {
            get => comandoRealinharBordaduraCentro;
            set
            {
                if (object.Equals(comandoRealinharBordaduraCentro, value))
                    return;
                comandoRealinharBordaduraCentro = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraCentro));
            }
        }

        private System.Windows.Input.ICommand comandoRealinharBordaduraRealinhar;
        public System.Windows.Input.ICommand ComandoRealinharBordaduraRealinhar
        {
            get => comandoRealinharBordaduraRealinhar;
            set
            {
                if (object.Equals(comandoRealinharBordaduraRealinhar, value))
                    return;
                comandoRealinharBordaduraRealinhar = value;
                OnPropertyChanged(nameof(ComandoRealinharBordaduraRealinhar));
            }
        }

        private System.Windows.Input.ICommand comandoManobraDireita;
        public System.Windows.Input.ICommand ComandoManobraDireita
        {
            get => comandoManobraDireita;
            set
            {
                if (object.Equals(comandoManobraDireita, value))
                    return;
                comandoManobraDireita = value;
                OnPropertyChanged(nameof(ComandoManobraDireita));
            }
        }

        private System.Windows.Input.ICommand comandoManobraEsquerda;
        public System.Windows.Input.ICommand ComandoManobraEsquerda
        {
            get => comandoManobraEsquerda;
            set
            {
                if (object.Equals(comandoManobraEsquerda, value))
                    return;
                comandoManobraEsquerda = value;
                OnPropertyChanged(nameof(ComandoManobraEsquerda));
            }
        }

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia => modeloAplicacaoControladorVeiculoGuia;

        /// <summary>
        /// Reinicia o contador que ocultará o menú.
        /// </summary>
        public void RestarStopWatchOcultarMenu()
        {
            // Restart zeroes the elapsed time and keeps the timer running, so a waiting menu gets
            // a fresh full timeout; e.g. a press at 4 s moves the close to about 6 s later.
            stopWatchOcultarMenu.Restart();
        }

        /// <summary>
        /// The dialogs are stored for the import flow; each realign, manoeuvre and load function is
        /// wrapped in a SynchronizedCommand so the view binds to these properties.
        /// </summary>
        public ModeloApresentacaoNavegacaoGuiaMapa3D(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, OpenFileDialog openFileDialog,
            MessageDialog messageDialog,        
            MonitorDispositivos monitorDispositivos) 
        {           
            this.modeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
            this.openFileDialog = openFileDialog;
            this.messageDialog = messageDialog;

            ComandoRealinharEsquerda = new SynchronizedCommand(FuncaoRealinharEsquerda);
            ComandoCarregarShp = new SynchronizedCommand(FuncaoCarregarShp);
            ComandoCarregarDbf = new SynchronizedCommand(FuncaoCarregarDbf);
            ComandoCarregarBordaduraImportada = new SynchronizedCommand(FuncaoCarregarBordaduraImportada);
            ComandoCarregarLinhasImportadas = new SynchronizedCommand(FuncaoCarregarLinhasImportadas);
            ComandoRealinharDireita = new SynchronizedCommand(FuncaoRealinharDireita);
            ComandoRealinharCentro = new SynchronizedCommand(FuncaoRealinharCentro);
            ComandoRealinharZero = new SynchronizedCommand(FuncaoRealinharZero);
            ComandoRealinharBordaduraFrente = new SynchronizedCommand(FuncaoRealinharBordaduraFrente);
            ComandoRealinharBordaduraTraz = new SynchronizedCommand(FuncaoRealinharBordaduraTraz);
            ComandoRealinharBordaduraEsquerda = new SynchronizedCommand(FuncaoRealinharBordaduraEsquerda);
            ComandoRealinharBordaduraDireita = new SynchronizedCommand(FuncaoRealinharBordaduraDireita);
            ComandoRealinharBordaduraCentro = new SynchronizedCommand(FuncaoRealinharBordaduraCentro);
            ComandoRealinharBordaduraRealinhar = new SynchronizedCommand(FuncaoRealinharBordaduraRealinhar);
            ComandoManobraDireita = new SynchronizedCommand(FuncaoManobraDireita);
            ComandoManobraEsquerda = new SynchronizedCommand(FuncaoManobraEsquerda);

            // Assigned through the private setter so bindings are notified before the subscription
            // below reads the collection.
            MonitorDispositivos = monitorDispositivos;
            
            // Removing before adding keeps exactly one copy of this handler on the collection for
            // this instance; only devices added after this point get legends here.
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged
                -= OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;
             MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged
                += OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;           
        }

        /// <summary>
        /// No setup or teardown is needed at run start or finish, so both hooks return an already
        /// completed task.
        /// </summary>
        protected override System.Threading.Tasks.Task OnRunStarting(Void input)
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }

        protected override System.Threading.Tasks.Task OnRunFinishing()
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void OcultarExibirMenuVista()
        {
            // When opened, the wait runs on a pool thread via Task.Run; RunInBackground blocks
            // that thread until the timeout or a reset, then sets the flag back to false.
            if (exibirMenuVista)
                System.Threading.Tasks.Task.Run(()=> RunInBackground(()=>{ ExibirMenuVista = false;}));
            else
                stopWatchOcultarMenu.Reset();
        }

        private void OcultarMenuRealinharLinhas()
        {
            if (exibirRealinharLinhas)
                System.Threading.Tasks.Task.Run(() => RunInBackground(() => {  ExibirRealinharLinhas = false; }));
            else
                stopWatchOcultarMenu.Reset();
        }

        private void OcultarExibirManobra()
        {
            if (exibirManobra)
                System.Threading.Tasks.Task.Run(() => RunInBackground(() => { ExibirManobra = false; }));
            else
                stopWatchOcultarMenu.Reset();
        }

        private void OcultarExibirRealinharBordadura()
        {
            // Reads the property instead of the field, which returns the same value; the three
            // sibling methods read the field directly.
            if (ExibirRealinharBordadura)
                System.Threading.Tasks.Task.Run(() => RunInBackground(() => { ExibirRealinharBordadura = false; }));
            else
                stopWatchOcultarMenu.Reset();
        }

        /// <summary>
        /// Blocks its calling thread in a loop and returns a completed task only after the loop
        /// ends, so it is not an asynchronous wait on its own.
        /// </summary>
        private System.Threading.Tasks.Task RunInBackground(System.Action action)
        {
            // Start does nothing to the elapsed time if the timer is already running, so a second
            // menu opened during a wait shares the time already counted.
            stopWatchOcultarMenu.Start();

            while (true)
            {
                // Reset, called when any menu flag turns false, stops the timer; every pending
                // wait then exits here without running its action.
                if (!stopWatchOcultarMenu.IsRunning) // o menu foi fechado antes
                    break;

                // Keeps looping while the Seconds component is 5 or less; at 6 it falls through,
                // so a menu opened at 0 s closes at about 6 s.
                if (stopWatchOcultarMenu.Elapsed.Seconds <= CloseMenuInSeconds)
                    continue;
                
                // The action sets a menu flag to false; its setter then resets the timer, which
                // also ends any other waits looping on it. The change is raised from the pool
                // thread.
                action.Invoke();
                break;
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Each forwarding function passes null as the command parameter and then restarts the
        /// timer, so pressing a menu button keeps the menu open for another full timeout.
        /// </summary>
        private void FuncaoRealinharEsquerda()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharEsquerda.Execute(null);
            stopWatchOcultarMenu.Restart();
        }
        private void FuncaoRealinharDireita()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharDireita.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharCentro()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharCentro.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharZero()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharZero.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraFrente()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraFrente.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraTraz()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraTraz.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraEsquerda()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraEsquerda.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraDireita()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraDireita.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraCentro()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraCentro.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoRealinharBordaduraRealinhar()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoRealinharBordaduraRealinhar.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoManobraDireita()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoManobraDireita.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        private void FuncaoManobraEsquerda()
        {
            ModeloAplicacaoControladorVeiculoGuia.ComandoManobraEsquerda.Execute(null);
            stopWatchOcultarMenu.Restart();
        }

        /// <summary>
        /// Assigns legends to devices that the monitor adds or replaces in its working-device
        /// collection.
        /// </summary>
        private void OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset carry no new items, so they return here; Move does carry items but
            // its case below does nothing.
            if (e.NewItems == null)
                return;

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    {
                        foreach (var item in e.NewItems)
                        {
                            // Items are cast directly, so anything other than this device type
                            // placed in the collection would throw here.
                            var dispositivo = (Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao.DispositivoTrabalhandoPorAplicacao)item;
                            dispositivo.ColecaoApontamentoAlarme.Legenda = legendaTelemetriaApontamentoAlarme;
                            dispositivo.ColecaoApontamentoAlarmeResumido.Legenda = legendaTelemetriaApontamentoAlarmeResumida;
                            
                            dispositivo.ColecaoTelemetriaPontual.Legenda = legendaTelemetriaPontual;
                            // Pontual and Intermitente use one legend object for both the full and
                            // the summarised collection; alarms and continuous telemetry use
                            // separate ones.
                            dispositivo.ColecaoTelemetriaPontualResumida.Legenda = legendaTelemetriaPontual;
                            
                            dispositivo.ColecaoTelemetriaIntermitente.Legenda = legendaTelemetriaIntermitente;
                            dispositivo.ColecaoTelemetriaIntermitenteResumida.Legenda = legendaTelemetriaIntermitente;
                            dispositivo.ColecaoTelemetriaContinua.Legenda = legendaTelemetriaContinua;                            
                            dispositivo.ColecaoTelemetriaContinuaResumida.Legenda = legendaTelemetriaContinuaResumida;                            
                            // The summarised continuous telemetry is hidden on arrival, so only
                            // the full continuous collection is drawn by default.
                            dispositivo.ColecaoTelemetriaContinuaResumida.Visivel = false;
                        }
                    }
                    break;

                // Removals, moves and resets leave the legend objects untouched; they remain
                // shared by the remaining devices.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        /// <summary>
        /// Async void command handler: the caller cannot await it, and the rest runs after the
        /// dialog returns.
        /// </summary>
        async private void FuncaoCarregarShp()
        {
            // Cleared first so the load button stays unavailable until a fresh pair is validated,
            // even if this pick is cancelled.
            CarregarShapeImportadoBoolean = false;
            string filter = "shp";

            // On Android the filter becomes "*", so any file can be chosen and the extension is
            // checked later in CheckIfFileCanBeLoaded.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("Android")))
            {
                filter = "*";
            }

            // The result is enumerated as key/value pairs: the key is used as the file name and
            // the value as its stream.
            var arquivos = await openFileDialog.OpenAsync(false, [filter]).WithSync();

            // Only the first returned entry is taken; if the dialog returns nothing the previously
            // chosen file stays in place.
            foreach (var item in arquivos)
            {
                // The earlier stream is disposed before being replaced, so a re-pick does not
                // leave the old file open through this field.
                shpFile?.Item2.Dispose();
                shpFile = new Tuple<string, System.IO.Stream>(item.Key, item.Value);
                break;
            }

            if (shpFile != null)
            {
                NomeShpFile = shpFile.Item1;
            }

            // Validation runs only once both files are present, so the user may pick .shp and .dbf
            // in either order.
            if (shpFile != null && dbfFile != null)
            {
                CheckIfFileCanBeLoaded();
            }
        }

        /// <summary>
        /// Mirror of FuncaoCarregarShp for the attribute file; it fills dbfFile and NomeDbfFile and
        /// triggers the same pair check.
        /// </summary>
        async private void FuncaoCarregarDbf() 
        {
            CarregarShapeImportadoBoolean = false;
            string filter = "dbf";

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("Android")))
            {
                filter = "*";
            }

            var arquivos = await openFileDialog.OpenAsync(false, [filter]).WithSync();

            foreach (var item in arquivos)
            {
                dbfFile?.Item2.Dispose();
                dbfFile = new Tuple<string, System.IO.Stream>(item.Key, item.Value);
                break;
            }

            if (dbfFile != null)
            {
                NomeDbfFile = dbfFile.Item1;
            }

            if (shpFile != null && dbfFile != null)
            {
                CheckIfFileCanBeLoaded();
            }
        }

        /// <summary>
        /// Enables loading only when both names share a base name and carry the shp and dbf
        /// extensions; otherwise the flag stays false from the earlier pick.
        /// </summary>
        private void CheckIfFileCanBeLoaded()
        {
            if (shpFile == null || dbfFile == null)
                return;

            // Splitting on every dot keeps dotted base names intact; e.g. "field.v2.shp" gives
            // ["field","v2","shp"], base "field.v2", extension "shp".
            var fileShpName = shpFile.Item1.Split('.');
            var fileDbfName = dbfFile.Item1.Split('.');

            // A name without a dot yields one element, which has no extension and is rejected.
            if (fileShpName.Length < 2 || fileDbfName.Length < 2)
                return;

            // Base names are compared case-sensitively, so "Field.shp" and "field.dbf" do not
            // match.
            if (string.Join('.', fileShpName[..^1]) != string.Join('.', fileDbfName[..^1]))
                return;

            // Extensions are compared ignoring case, so "FIELD.SHP" with "FIELD.dbf" passes.
            if (!fileShpName[^1].Equals("shp", StringComparison.OrdinalIgnoreCase) || !fileDbfName[^1].Equals("dbf", StringComparison.OrdinalIgnoreCase))
                return;

            // Only this path sets the flag to true; the view uses it to enable the import.
            CarregarShapeImportadoBoolean = true;
        }

        /// <summary>
        /// Imports a single border polygon; it repeats the pair checks itself instead of relying on
        /// the flag, so calling it with a bad pair simply returns.
        /// </summary>
        private void FuncaoCarregarBordaduraImportada()
        {
            if (shpFile == null || dbfFile == null)
                return;

            var fileShpName = shpFile.Item1.Split('.');
            var fileDbfName = dbfFile.Item1.Split('.');

            if (fileShpName.Length < 2 || fileDbfName.Length < 2)
                return;

            if (string.Join('.', fileShpName[..^1]) != string.Join('.', fileDbfName[..^1]))
                return;

            if (!fileShpName[^1].Equals("shp", StringComparison.OrdinalIgnoreCase) || !fileDbfName[^1].Equals("dbf", StringComparison.OrdinalIgnoreCase))
                return;

            // Parses geometry from the .shp stream together with attributes from the .dbf stream
            // into one shape map.
            var shapeMap = Mathematics.Infraestrutura.Shapefile.ShapefileParser.ReadShapeFile(shpFile.Item2, dbfFile.Item2);

            // Keeps only polygon shapes; points, polylines and other kinds in the file are
            // ignored.
            List<PolygonShape> polygonShapes = shapeMap.Shapes.OfType<PolygonShape>().ToList();

            // Exactly one polygon shape is accepted; zero or two or more polygon shapes lead to
            // the error message instead.
            if (polygonShapes.Count == 1)
            {
                // Each point's Y goes first and X second into Position2D, converted to arc
                // degrees; every polygon of the shape is converted.
                GeoPolygon2D[] poligonos = polygonShapes.SelectMany(p => p.Polygons.Select(x => new GeoPolygon2D(x.PolyLine2D.Points.Select(point => new Position2D(new ArcDegree(point.Y), new ArcDegree(point.X))).ToArray()))).ToArray();
                // Only the first converted polygon is passed to the controller, so further
                // polygons inside the same shape are not imported.
                this.ModeloAplicacaoControladorVeiculoGuia.ComandoImportarBordadura.Execute(poligonos[0]);
                CarregarShapeImportadoBoolean = false;
            }
            else
            {
                // Shown without awaiting, so the cleanup below runs while the message is still on
                // screen.
                messageDialog.ShowAsync("O Arquivo selecionado não é um poligono", "Erro", EventLevel.Medium, MessageDialogResult.OK);
            }

            // Both branches end here: the chosen files and displayed names are cleared, so a new
            // import needs both files picked again.
            shpFile = null;
            dbfFile = null;

            NomeShpFile = string.Empty;
            NomeDbfFile = string.Empty;
        }

        /// <summary>
        /// Imports guidance lines with the same pair checks as the border import; it accepts any
        /// number of polyline shapes.
        /// </summary>
        private void FuncaoCarregarLinhasImportadas()
        {
            if (shpFile == null || dbfFile == null)
                return;

            var fileShpName = shpFile.Item1.Split('.');
            var fileDbfName = dbfFile.Item1.Split('.');

            if (fileShpName.Length < 2 || fileDbfName.Length < 2)
                return;

            if (string.Join('.', fileShpName[..^1]) != string.Join('.', fileDbfName[..^1]))
                return;

            if (!fileShpName[^1].Equals("shp", StringComparison.OrdinalIgnoreCase) || !fileDbfName[^1].Equals("dbf", StringComparison.OrdinalIgnoreCase))
                return;

            // Parsed fresh from the same streams already read by any earlier attempt, since the
            // files are cleared only after parsing.
            var shapeMap = Mathematics.Infraestrutura.Shapefile.ShapefileParser.ReadShapeFile(shpFile.Item2, dbfFile.Item2);


            // Keeps only polyline shapes; polygons and other kinds in the file are skipped.
            List<PolyLineShape> polyLineShapes = shapeMap.Shapes.OfType<PolyLineShape>().ToList();

            // At least one polyline shape is enough; e.g. a file with three line features sends
            // all their parts together.
            if (polyLineShapes.Count > 0)
            {
                // Flattens every polyline of every shape into one array, converting each point
                // with Y first and X second, as in the border import.
                GeoPolyLine2D[] polyLine2Ds = polyLineShapes.SelectMany(x => x.PolyLines.Select(y => new GeoPolyLine2D(y.Points.Select(point => new Position2D(new ArcDegree(point.Y), new ArcDegree(point.X))).ToArray()))).ToArray();
                // The whole array is sent as one command parameter, unlike the border import which
                // sends a single polygon.
                this.ModeloAplicacaoControladorVeiculoGuia.ComandoImportarLinhas.Execute(polyLine2Ds);
                CarregarShapeImportadoBoolean = false;
            }
            else
            {
                messageDialog.ShowAsync("O Arquivo selecionado não são linhas", "Erro", EventLevel.Medium, MessageDialogResult.OK);
            }

            // Cleared whether or not lines were found, so a failed import also requires both files
            // to be chosen again.
            shpFile = null;
            dbfFile = null;
            NomeShpFile = string.Empty;
            NomeDbfFile = string.Empty;
        }

       
    }

}
