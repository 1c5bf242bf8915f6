/*
 * Builds one app per instance for the tests. The store comes from Loja and can be changed by
 * ajustar, and a Backend is handed the bus and that store. The container holds the app's
 * registrations next to the bus, navigation, dialogs and serial ports. Abrir pushes a screen by
 * resolving its presenter factory, and Executar runs a command. Each waits until its work finishes
 * or the top of the navigation stack changes, then pauses 100 ms. Esperar is the polling loop
 * under both and fails the test when its limit runs out.
 */
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.DependencyInversion;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Plataforma;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>
/// The app as the host joins it: the container of <see cref="ControladorModeloApresentacaoAplicativoVeiculo"/> with the
/// stand-in host services, over a store built here; dialogs read <c>respostas</c> and write to <see cref="Saida"/>.
/// </summary>
public sealed class Ambiente
{
    /// <summary>
    /// ajustar may be null. Both dialogs get the same reader over respostas rather than a copy
    /// each.
    /// </summary>
    public Ambiente(Action<Armazem> ajustar = null, string respostas = "")
    {
        // Dados must exist before ajustar and Backend use it.
        Dados = Loja();
        ajustar?.Invoke(Dados);
        // ajustar has already run, so Backend receives the store as changed. Bus, Navegacao and
        // Saida are auto-property initializers, which run before this body, so they are already
        // set here.
        Backend = new Backend(Bus, Dados);
        var entrada = new StringReader(respostas);
        var services = new ServiceCollection()
            .AddSingleton(Bus)
            .AddSingleton(Navegacao)
            .AddSingleton(new MessageDialog(entrada, Saida))
            .AddSingleton(new OpenFileDialog(entrada, Saida))
            .AddSingleton(new SerialPortFactory())
            .AddSingleton(new SynchronizationContext());
        // The app's registrations go in after the host ones. For a type registered twice,
        // Microsoft DI resolves the last registration.
        new ControladorModeloApresentacaoAplicativoVeiculo().Registrar(services);
        // Built once: services added to the collection after this line are not seen by Provider.
        Provider = services.BuildServiceProvider();
    }

    /// <summary>
    /// One bus per instance; tests register extra handlers on it after construction, as
    /// RecusarGravacao does.
    /// </summary>
    public Bus Bus { get; } = new();

    public Armazem Dados { get; }

    public Backend Backend { get; }

    public NavigationController Navegacao { get; } = new();

    public StringWriter Saida { get; } = new();

    public ServiceProvider Provider { get; }

    /// <summary>
    /// GetRequiredService throws InvalidOperationException for an unregistered type instead of
    /// returning null.
    /// </summary>
    public T Resolver<T>() => Provider.GetRequiredService<T>();

    /// <summary>Pushes a registered screen as a view does; the push's task is returned in <paramref name="execucao"/>.</summary>
    public async Task<M> Abrir<M, TIn, TOut>(TIn entrada, Action<Task<TOut>> execucao = null)
        where M : PresentationModelBase<TIn, TOut>
    {
        var presenter = Resolver<Factory<PresenterBase<M, TIn, TOut>>>().Create();
        // The push's task is not awaited, because the screen may stay open. The wait below ends on
        // whichever comes first, the task completing or the model reaching the top.
        var tarefa = Navegacao.PushAsync(presenter, entrada);
        execucao?.Invoke(tarefa);
        // The task completing covers a screen that ends at once, such as the section screen given
        // an empty type list.
        await Esperar(() => tarefa.IsCompleted || ReferenceEquals(Navegacao.Topo, presenter.Model));
        // A fixed pause, so work queued by the push can run before the model is returned. Anything
        // slower is still polled with Esperar by the caller.
        await Task.Delay(100);
        return presenter.Model;
    }

    /// <summary>
    /// For screens with no input and no output, Void.Value is passed as the input.
    /// </summary>
    public Task<M> Abrir<M>()
        where M : PresentationModelBase<Void, Void>
        => Abrir<M, Void, Void>(Void.Value);

    /// <summary>Runs a command; when it pushes a screen, returns once that screen is on top.</summary>
    public async Task Executar(ICommand comando, object parametro = null)
    {
        // Captured before running, so a push or a pop shows up as a change of reference.
        var topo = Navegacao.Topo;
        // Only SynchronizedCommand yields a task. Any other ICommand runs synchronously in
        // Executado and counts as done at once.
        var tarefa = comando is SynchronizedCommand sincronizado ? sincronizado.ExecuteAsync(parametro) : Executado(comando, parametro);
        // A command that pushes a screen can leave its task pending while that screen is open, so
        // a new top also ends the wait.
        await Esperar(() => tarefa.IsCompleted || !ReferenceEquals(Navegacao.Topo, topo));
        await Task.Delay(100);
        // Awaiting a task that has already faulted rethrows its exception, so the command's error
        // fails the test. A task still running here is not awaited.
        if (tarefa.IsFaulted)
        {
            await tarefa;
        }
    }

    /// <summary>
    /// Assert.IsType needs the exact type, so a null top, another type or a subclass all fail.
    /// </summary>
    public T Topo<T>() => Assert.IsType<T>(Navegacao.Topo);

    /// <summary>
    /// The counter adds 20 per loop rather than measuring time. With 5000, the condition gets at
    /// most 250 sleeps of 20 ms, and the check at 5000 fails. A condition that already holds
    /// returns without any delay.
    /// </summary>
    public static async Task Esperar(Func<bool> condicao, int milissegundos = 5000)
    {
        for (var espera = 0; !condicao(); espera += 20)
        {
            Assert.True(espera < milissegundos, "timed out");
            await Task.Delay(20);
        }
    }

    private static Task Executado(ICommand comando, object parametro)
    {
        comando.Execute(parametro);
        return Task.CompletedTask;
    }

    /// <summary>The store the tests start from: the same shape as example/dados.json.</summary>
    public static Armazem Loja() => new()
    {
        Dispositivo = new() { Id = 1, NumeroSerie = "SRX-1", Cliente = 1, Linguagem = "PortuguesBrasil" },
        Clientes = [new() { Id = 1, Nome = "Fazenda", TipoEmpresa = "Produtor" }],
        Sessao = new() { Id = 1, Operador = 1, Veiculo = 1, Trabalho = 1 },
        Operadores = [new() { Id = 1, Nome = "Carlos" }],
        Veiculos = [new() { Id = 1, Nome = "Trator" }],
        Trabalhos =
        [
            new() { Id = 1, Nome = "Soja", Contorno = [[-23.5, -47.5], [-23.5013, -47.5], [-23.5013, -47.498], [-23.5, -47.498]] },
            new() { Id = 2, Nome = "Milho" },
        ],
        Aplicativo = new() { ConfiguracaoPadrao = 1, Porta = "/dev/ttyUSB0", Baudrate = 115200, TipoAntena = TipoSensorPosicao.SensoPosicaoSimuladoPreciso, Idioma = "PortugucesBrasil" },
        DispositivosControlando =
        [
            new() { Tipo = 1, Deslocamento = [0, -2.5], Secoes = [3, 3, 3, 3], VelocidadeMinima = 2, VelocidadeMaxima = 18 },
            new() { Tipo = 2, Secoes = [3, 3, 3, 3], DistanciaEntrePontosBarraDeLuz = 0.5f, DistanciaDeRealinhamento = 2 },
        ],
        SessoesDeTrabalho =
        [
            new() { Trabalho = 1, Indicadores = new() { ["tempoTrabalhando"] = 600, ["tempoParado"] = 300, ["tempoTranslado"] = 100, ["areaTrabalhada"] = 1000, ["velocidadeMaxima"] = 10, ["velocidadeMedia"] = 8 } },
            new() { Trabalho = 1, Indicadores = new() { ["tempoTrabalhando"] = 400, ["tempoParado"] = 100, ["tempoTranslado"] = 100, ["areaTrabalhada"] = 500, ["velocidadeMaxima"] = 14, ["velocidadeMedia"] = 6 } },
        ],
        Alarmes =
        [
            .. Enumerable.Range(0, 7).Select(i => new AlarmeJson { Trabalho = 1, Alarme = 1 + i % 3, Nome = $"Alarme {1 + i % 3}", DataHora = new DateTime(2024, 3, 11, 8, i, 0) }),
            new() { Trabalho = 1, Alarme = 4, Nome = "Resumido", DataHora = new DateTime(2024, 3, 11, 9, 0, 0), Resumido = true },
            new() { Trabalho = 2, Alarme = 1, Nome = "Alarme 1", DataHora = new DateTime(2024, 3, 12, 8, 0, 0) },
        ],
        Telemetrias =
        [
            new()
            {
                // Both section squares lie inside job 1's outline, and their second coordinates
                // meet at -47.4998. Their values differ: DistanciaLinha 0.05 and 0.15, Velocidade
                // 8 and 10.
                Trabalho = 1,
                Secoes =
                [
                    new() { Geometria = [[-23.5001, -47.4999], [-23.5003, -47.4999], [-23.5003, -47.4998], [-23.5001, -47.4998]], DistanciaLinha = 0.05f, Velocidade = 8 },
                    new() { Geometria = [[-23.5001, -47.4998], [-23.5003, -47.4998], [-23.5003, -47.4997], [-23.5001, -47.4997]], DistanciaLinha = 0.15f, Velocidade = 10 },
                ],
            },
        ],
        SensoresPosicao = [new() { Componente = 5, Preciso = true, Tipo = TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso, Frequencia = 10, Deslocamento = [0.5, 0], Altura = 3.2 }],
        EntradasAnalogicas = [new() { Componente = 11 }, new() { Componente = 12 }, new() { Componente = 13 }],
        Controlador = new() { Posicao = [-23.5005, -47.499], PontoA = [-23.5, -47.5], Indicadores = new() { ["tempoTrabalhando"] = 300, ["tempoParado"] = 60, ["tempoTranslado"] = 30 } },
    };
}
