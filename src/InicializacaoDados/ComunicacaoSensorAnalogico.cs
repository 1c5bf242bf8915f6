/*
 * Connects a device to a serial port through the message bus and sets up an analog position sensor
 * once the device starts reporting. LigarSensorPosicaoAnalogicoPorCompleto refreshes the port
 * list, which also picks the port, and then ConectarPortaSerial opens the connection and
 * subscribes to analog-input status events. The first such event runs BuscarAnalogicas, which maps
 * inputs to the X/Y/Z axes, and then ConectarSensorPosicaoAnalogico, which raises
 * SensorAnalogicoInitialized once a position sensor is found. Later events only update the status
 * of the X and Y inputs. Failures are shown through messageDialog rather than thrown, and the
 * event subscription lives in disposableContainer until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;
using Solribex.Maquina.Embarcado.Componentes.Mensagens;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;
using EntradaAnalogica = Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados.EntradaAnalogica;


namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;

public class ComunicacaoSensorAnalogico : IDisposable
{
    private readonly MessageDialog messageDialog;
    private readonly SerialPortFactory serialPortFactory;
    /// <summary>
    /// Holds the StatusEntradaAnalogicaAlterado subscription made in ConectarPortaSerial; disposing
    /// it in Dispose stops further status updates.
    /// </summary>
    private readonly DisposableContainer disposableContainer;
    /// <summary>
    /// Set by the first status event so that discovery and sensor setup run once per instance;
    /// nothing resets it, so a later reconnection does not repeat that setup.
    /// </summary>
    private bool entradasAnalogicasBuscadas;
    /// <summary>
    /// Picks the precise or plain branch in ConectarSensorPosicaoAnalogico; only the
    /// LigarSensorPosicaoAnalogicoPorCompleto overloads set it, so it is false until one of them
    /// runs.
    /// </summary>
    private bool sensorPosicaoPreciso;

    public ComunicacaoSensorAnalogico(Bus bus ,
                                      MessageDialog messageDialog,
                                      SerialPortFactory serialPortFactory)
    {
        this.Bus = bus;
        this.messageDialog = messageDialog;
        this.serialPortFactory = serialPortFactory;
        disposableContainer = new DisposableContainer();
        IdentidadeDispositivo = new IdentidadeDispositivo();
        // Starts as a default-constructed configuration; ValidarConfigEntradaAnalogica pushes this
        // value to any input whose configuration differs from it.
        ConfiguracaoEntradaAnalogicaPadrao= new ConfiguracaoEntradaAnalogica();
    }

    public event EventHandler? SensorAnalogicoInitialized;

    public Bus Bus { get; set; }
    public ObservableCollection<string> Portas { get; } = new();
    public IdentidadeDispositivo IdentidadeDispositivo { get; set; }
    /// <summary>
    /// Degree values that ConectarSensorPosicaoAnalogico wraps in ArcDegree and sends as the
    /// sensor's position.
    /// </summary>
    public double Latitude { get; set; } = -23.00;
    public double Longitude { get; set; } = -47.00;
    public KilometrePerHour VelocidadeLinear { get; set; }
    public ArcDegreePerSecond VelocidadeAngular { get; set; }
    /// <summary>
    /// The setter is private and nothing here changes it, so every connection uses 115200.
    /// </summary>
    public uint BaundrateSelecionado { get; private set; } =115200;
    public string PortaSelecionada { get; set; } = string.Empty;
    public EntradaAnalogica EntradaAnalogicaEixoX { get; set; } = new();
    public EntradaAnalogica EntradaAnalogicaEixoY { get; set; } = new();
    public EntradaAnalogica EntradaAnalogicaEixoZ { get; set; } = new();
    public ObservableCollection<IdentidadeComponente> SensoresAnalogicos { get;} = new();
    public ConfiguracaoEntradaAnalogica ConfiguracaoEntradaAnalogicaPadrao { get; private set;}
    public SensorPosicaoPreciso SensorPosicaoPrecisoAnalogico { get; private set; }= new();
    public SensorPosicao SensorPosicaoAnalogico { get; private set; }= new();

    /// <summary>
    /// Becomes true only after a position sensor is found; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool PosicaoConectado { get; set; }

    public async Task ConectarPortaSerial()
    {
        var resultConexao = await Bus.Send(new ConectarRedeEletronica(IdentidadeDispositivo,
                                                                      new RedeDispositivo(RedeDispositivo.Tipo.SerialPort),
                                                                      PortaSelecionada,
                                                                      BaundrateSelecionado,
                                                                      true));
        // Execution continues after the error dialog, so the status handler below is registered
        // whether or not the connection succeeded.
        if (resultConexao != AvisosSessaoDoDispositivo.Sucesso)
            await messageDialog.ShowAsync(resultConexao.ToString(),
                                          "PortaFechada",
                                          EventLevel.Error);
        // Each call adds another registration to the container, and Dispose releases all of them
        // together.
        disposableContainer.Add(Bus.RegisterEventHandler<StatusEntradaAnalogicaAlterado>(TaskStatusEntradaAnalogicaAlterado));
    }

    public Task AtualizarPortaSerial()
    {
        var listaPortas = new List<string>();
        listaPortas.AddRange(serialPortFactory.GetPortNames());
        Portas.Clear();
        foreach (var p in listaPortas)
            Portas.Add(p);

        // Overwrites the selection with a fixed path, whatever ports were listed;
        // ConectarPortaSerial reads this value next.
        PortaSelecionada = "/dev/ttyHSL0";
        return Task.CompletedTask;
    }

    public async Task BuscarAnalogicas()
    {
        var obter = new ObterTodosComponentesConectados(IdentidadeDispositivo,FabricaIdentidadeTipoComponente.EntradaAnalogica);
        var consulta = await Bus.Send(obter);
        // If the query fails, SensoresAnalogicos and the axis identities keep their previous
        // contents.
        if (consulta.TryGetValue(out var componentes, out _))
        {
            SensoresAnalogicos.Clear();
            SensoresAnalogicos.AddRange(componentes.Select(x => x.Identidade));
            // Axes are mapped only when at least three inputs exist; identity values 11, 12 and 13
            // go to X, Y and Z, and other values are ignored. For example, with only inputs 11 and
            // 12 the count is 2, so no axis is assigned and the sensor setup sends default
            // identities.
            if(SensoresAnalogicos.Count >=3)
                foreach (var item in SensoresAnalogicos)
                {
                    if (item.Valor == 11)
                    {
                        EntradaAnalogicaEixoX.Identidade = item;
                    }
                    else if (item.Valor == 12)
                    {
                        EntradaAnalogicaEixoY.Identidade= item;
                    }
                    else if (item.Valor == 13)
                    {
                        EntradaAnalogicaEixoZ.Identidade = item;
                    }
                }
        }
    }

    public async Task ConectarSensorPosicaoAnalogico()
    {
        // Both branches run the same four steps: position, speeds, then axis inputs, followed by a
        // lookup of the resulting sensor; they differ only in message and component type.
        if (sensorPosicaoPreciso)
        {
            await Bus.Send(new AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo,
                                                                    new(new ArcDegree(Latitude),
                                                                        new ArcDegree(Longitude))));
            await Bus.Send(new AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo,
                                                                                   VelocidadeLinear,
                                                                                   VelocidadeAngular));
            // The Y identity is passed first and the X identity second. Only this send's result is
            // checked; the two earlier results are discarded.
            var aviso = await Bus.Send(new AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo,
                                                                                EntradaAnalogicaEixoY.Identidade,
                                                                                EntradaAnalogicaEixoX.Identidade));
            // A failure is reported but does not stop the lookup below, so a sensor can still be
            // adopted.
            if (aviso != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(aviso.ToString(),
                                              "Erro na Inicializacao do Sensor Posicao Preciso Analogico",
                                              EventLevel.Error);
            }
            var obter = new ObterTodosComponentesConectados(IdentidadeDispositivo,FabricaIdentidadeTipoComponente.SensorPosicaoPreciso);
            var consulta=await Bus.Send(obter);
            // Success needs both a good query and at least one component; when several are
            // returned, the last one is used.
            if(consulta.TryGetValue(out var componentes,out var error) && componentes.Length>0)
            {
                SensorPosicaoPrecisoAnalogico.Identidade = componentes.LastOrDefault().Identidade;
                PosicaoConectado = true;
                // The initialized event is raised only here and in the matching plain-sensor
                // branch, after the identity and PosicaoConectado are set.
                SensorAnalogicoInitialized?.Invoke(this,EventArgs.Empty);
            }
            else
            {
                await messageDialog.ShowAsync(error.ToString(),
                                              "Erro: Nenhum sensor de posicao encontrado",
                                              EventLevel.Error);
            }
        }
        else
        {
            await Bus.Send(new AlterarSensorPosicaoAnalogico(IdentidadeDispositivo,
                                                            new(new ArcDegree(Latitude),
                                                                new ArcDegree(Longitude))));
            await Bus.Send(new AlterarSensorPosicaoAnalogico(IdentidadeDispositivo,
                                                             VelocidadeLinear,
                                                             VelocidadeAngular));
            var aviso= await Bus.Send(new AlterarSensorPosicaoAnalogico(IdentidadeDispositivo,
                                                                EntradaAnalogicaEixoY.Identidade,
                                                                EntradaAnalogicaEixoX.Identidade));
            if (aviso != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(aviso.ToString(),
                                              "Erro na Inicializacao do Sensor Posicao  Analogico",
                                              EventLevel.Error);
            }
            var obter = new ObterTodosComponentesConectados(IdentidadeDispositivo,FabricaIdentidadeTipoComponente.SensorPosicao);
            var consulta=await Bus.Send(obter);
            if(consulta.TryGetValue(out var componentes,out var error) && componentes.Length > 0)
            {
                // Same selection as the precise branch: the last returned sensor becomes the plain
                // sensor's identity.
                SensorPosicaoAnalogico.Identidade = componentes.LastOrDefault().Identidade;
                PosicaoConectado = true;
                SensorAnalogicoInitialized?.Invoke(this,EventArgs.Empty);
            }
            else
            {
                await messageDialog.ShowAsync(error.ToString(),
                                              "Erro: Nenhum sensor de posicao encontrado",
                                              EventLevel.Error);
            }
        }
    }

    public async Task LigarSensorPosicaoAnalogicoPorCompleto(IdentidadeDispositivo identidadeDispositivo,bool posicaoPreciso=true)
    {
        // Both fields are set before connecting, because the handler registered by
        // ConectarPortaSerial reads them when the first status event arrives.
        sensorPosicaoPreciso=posicaoPreciso;
        IdentidadeDispositivo=identidadeDispositivo;
        // Must run first: it sets PortaSelecionada, which ConectarPortaSerial sends in its connect
        // request.
        await AtualizarPortaSerial();
        await ConectarPortaSerial();
    }
        
    /// <summary>
    /// Keeps the current IdentidadeDispositivo, which is default-constructed by the constructor
    /// unless a caller has replaced it.
    /// </summary>
    public async Task LigarSensorPosicaoAnalogicoPorCompleto(bool posicaoPreciso=true)
    {
        sensorPosicaoPreciso=posicaoPreciso;
        await AtualizarPortaSerial();
        await ConectarPortaSerial();
    }

    public void Dispose()
    {
        disposableContainer.Dispose();
    }
    /// <summary>
    /// Depends on SensoresAnalogicos having been filled by BuscarAnalogicas. For inputs 11 and 12
    /// it replaces the whole axis object with the fetched one, then enforces the default
    /// configuration. Input 13 (Z) is fetched but neither stored nor configured.
    /// </summary>
    public async Task TaskConfiguracaoEntradaAnalogica()
    {
        if (SensoresAnalogicos != null && SensoresAnalogicos.Count > 0)
        {
            foreach (var identidade in SensoresAnalogicos)
            {
                var obter = new ObterEntradaAnalogica(IdentidadeDispositivo,
                                                                              identidade);
                var consulta = await Bus.Send(obter);
                // A failed fetch shows a dialog and skips to the next input, so one bad input does
                // not stop the rest.
                if (!consulta.TryGetValue(out var componente,out var aviso))
                {
                    await messageDialog.ShowAsync(aviso.ToString(),
                                                  Assets.LanguageResourcesVeiculo4.ErroConsultarEntAnal,
                                                  EventLevel.Error);
                    continue;
                }

                if (componente.Identidade.Valor == 11)
                {
                    // Replacing the object rather than its fields means later status events update
                    // this fetched instance, not the one from BuscarAnalogicas.
                    EntradaAnalogicaEixoX = componente;
                    await ValidarConfigEntradaAnalogica(EntradaAnalogicaEixoX);
                }
                else if (componente.Identidade.Valor == 12)
                {
                    EntradaAnalogicaEixoY = componente;
                    await ValidarConfigEntradaAnalogica(EntradaAnalogicaEixoY);
                }
            }
        }
    }

    private async Task TaskStatusEntradaAnalogicaAlterado(StatusEntradaAnalogicaAlterado notification, CancellationToken cancellationToken)
    {
        // The first event only triggers discovery and sensor setup; its status value is not
        // applied to any axis.
        if (!entradasAnalogicasBuscadas)
        {
            entradasAnalogicasBuscadas=true;
            await BuscarAnalogicas();
            await ConectarSensorPosicaoAnalogico();
            return;
        }
        // Later events are matched by identity equality; events for Z or unknown inputs change
        // nothing.
        if (notification.IdentidadeComponente == EntradaAnalogicaEixoX.Identidade)
        {
            EntradaAnalogicaEixoX.Status=notification.StatusEntradaAnalogica;
        }
        else if (notification.IdentidadeComponente == EntradaAnalogicaEixoY.Identidade)
        {
            EntradaAnalogicaEixoY.Status=notification.StatusEntradaAnalogica;
        }  

    }
    private async Task ValidarConfigEntradaAnalogica(EntradaAnalogica entradaAnalogica)
    {
        // An input already matching the default configuration gets no message sent.
        if (entradaAnalogica.Configuracao == ConfiguracaoEntradaAnalogicaPadrao)
            return;
       

        var alterar = new ConfigurarEntradaAnalogica(identidadeDispositivo: IdentidadeDispositivo,
                                                                        identidadeEntradaAnalogica: entradaAnalogica.Identidade,
                                                                        configuracaoEntradaAnalogica: ConfiguracaoEntradaAnalogicaPadrao);
            var consulta = await Bus.Send(alterar);

            // A rejected configuration is only reported; the caller's loop carries on with the
            // next input.
            if (consulta != AvisosEntradaAnalogica.Sucesso)
            {
                await messageDialog.ShowAsync(consulta.ToString(),
                                              Assets.LanguageResourcesVeiculo4.ErrorConfigurar,
                                              EventLevel.Error);
            }
        
    }

  
}
