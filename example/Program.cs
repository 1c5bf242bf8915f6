// Console host of the Veículo app: it stands in for the Solribex terminal that loads the app. It builds the container,
// starts the app, prints the top screen after each change and runs the commands typed on standard input (see README).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Mapa.Mensagens;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.DependencyInversion;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Plataforma;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

var entrada = Console.In;
var saida = Console.Out;
var bus = new Bus();
// The first command-line argument names the data file; with none, the default path is taken
// relative to the working directory.
Backend.Carregar(bus, args.Length > 0 ? args[0] : "example/dados.json");
var navegacao = new NavigationController();
var mapa = new Mapa3DLight();
// Each service is a single instance, so every screen resolved from the provider shares one bus,
// one navigation stack and dialogs that read and write the same console as the command loop.
var services = new ServiceCollection()
    .AddSingleton(bus)
    .AddSingleton(navegacao)
    .AddSingleton(new MessageDialog(entrada, saida))
    .AddSingleton(new OpenFileDialog(entrada, saida))
    .AddSingleton(new SerialPortFactory())
    .AddSingleton(new SynchronizationContext());
// The app's registration must run before BuildServiceProvider, because the provider takes the
// registrations as they are at that moment and ignores later additions.
new ControladorModeloApresentacaoAplicativoVeiculo().Registrar(services);
var provider = services.BuildServiceProvider();

var navegou = new TaskCompletionSource();
// On every navigation the new top screen gets its map, culture setter and pop-ups bound before
// Assentar prints it. Then the current wait is released. navegou is read when the handler runs, so
// it completes whichever source Assentar created last.
navegacao.Navegou += (_, _) =>
{
    Vincular(navegacao.Topo);
    navegou.TrySetResult();
};

Task aplicativo = null;
// Iniciar may stay pending while the first screen is shown, so Assentar returns on the first
// navigation and keeps the app's task in aplicativo. The loop then runs until that task ends,
// input ends or "sair" is typed.
await Assentar(() => aplicativo = provider.GetRequiredService<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None));
while (!aplicativo.IsCompleted)
{
    // ReadLineAsync gives null at end of input, and that ends the loop like "sair".
    var linha = await entrada.ReadLineAsync();
    if (linha is null || linha.Trim() == "sair")
    {
        break;
    }
    if (linha.Trim().Length == 0)
    {
        continue;
    }
    try
    {
        await Assentar(() => Executar(linha.Trim()));
    }
    catch (Exception e)
    {
        // Anything that escapes Assentar is printed with a "!" prefix, and the loop reads the next
        // line.
        saida.WriteLine($"! {e.GetBaseException().Message}");
    }
}
return 0;

// Runs the action, waits for it to end or the navigation to change, lets the screens settle, then prints the top screen.
async Task Assentar(Func<Task> acao)
{
    // A fresh source for each action keeps a navigation caused by an earlier action from ending
    // this wait.
    navegou = new TaskCompletionSource();
    var tarefa = acao();
    // WhenAny never throws. It returns when the action ends or the screen changes, whichever comes
    // first, because a command that opens a screen can stay pending for as long as that screen is
    // open.
    await Task.WhenAny(tarefa, navegou.Task);
    await Task.Delay(400);
    // Only a task that has already faulted by now is reported. A task still running is left to go
    // on in the background.
    if (tarefa.IsFaulted)
    {
        saida.WriteLine($"! {tarefa.Exception.GetBaseException().Message}");
    }
    Imprimir(navegacao.Topo);
}

async Task Executar(string linha)
{
    // The line splits at its first space into a command word and the rest, for example "set
    // Largura 2.5" gives "set" and "Largura 2.5". A lone word leaves resto null.
    var partes = linha.Split(' ', 2, StringSplitOptions.TrimEntries);
    var resto = partes.Length > 1 ? partes[1] : null;
    var topo = navegacao.Topo;
    switch (partes[0])
    {
        case "voltar":
            await navegacao.PopAsync();
            return;
        case "abrir":
            await Abrir(resto);
            return;
        case "call":
            // "call" takes only a public instance method with no parameters.
            var metodo = topo.GetType().GetMethod(resto, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)
                ?? throw new InvalidOperationException($"{resto}: método não encontrado");
            var retorno = metodo.Invoke(topo, null);
            if (retorno is Task tarefa)
            {
                await tarefa;
                // For Task<T> the value is read through the Result property of the task's runtime
                // type. A plain Task prints null.
                retorno = metodo.ReturnType.IsGenericType ? tarefa.GetType().GetProperty("Result").GetValue(tarefa) : null;
            }
            saida.WriteLine($"{resto} => {Texto(retorno, 0)}");
            return;
        case "set":
            var nomeValor = resto.Split(' ', 2, StringSplitOptions.TrimEntries);
            // A dotted path walks properties from the top screen. For example,
            // "ConfiguracaoSecao.Largura" reads ConfiguracaoSecao and sets Largura on that object.
            var caminho = nomeValor[0].Split('.');
            var alvo = topo;
            foreach (var nome in caminho[..^1])
            {
                alvo = Propriedade(alvo, nome).GetValue(alvo);
            }
            var propriedade = Propriedade(alvo, caminho[^1]);
            // With no value after the name, Converter gets null and the property is set to null.
            propriedade.SetValue(alvo, Converter(nomeValor.Length > 1 ? nomeValor[1] : null, propriedade.PropertyType));
            return;
        default:
            // Any other word must name an ICommand property of the top screen, and the rest of the
            // line is its parameter.
            var comando = Propriedade(topo, partes[0]).GetValue(topo) as ICommand
                ?? throw new InvalidOperationException($"{partes[0]}: não é um comando");
            // A SynchronizedCommand is awaited through ExecuteAsync, so Assentar sees when it ends
            // and whether it faults. Other commands are started with Execute and not awaited.
            if (comando is SynchronizedCommand sincronizado)
            {
                await sincronizado.ExecuteAsync(resto);
            }
            else
            {
                comando.Execute(resto);
            }
            return;
    }
}

// Pushes a registered screen with the input the platform gives such a screen.
async Task Abrir(string nomeTipo)
{
    // The first concrete type with this simple name in any loaded assembly that derives from
    // PresentationModelBase<,> is taken.
    var tipo = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
        .FirstOrDefault(t => t.Name == nomeTipo && !t.IsAbstract && Base(t) is not null)
        ?? throw new InvalidOperationException($"{nomeTipo}: tela não encontrada");
    // The two generic arguments are the screen's input and output types, which the presenter and
    // PushAsync both need.
    var argumentos = Base(tipo).GetGenericArguments();
    var presenter = provider.GetRequiredService(typeof(PresenterBase<,,>).MakeGenericType(tipo, argumentos[0], argumentos[1]));
    // The model is bound before the push, so its map and culture setter are already present when
    // it starts.
    Vincular(presenter.GetType().GetProperty("Model").GetValue(presenter));
    // Only the PushAsync overload with three generic parameters fits the presenter resolved above.
    var push = typeof(NavigationController).GetMethods()
        .Single(m => m.Name == nameof(NavigationController.PushAsync) && m.GetGenericArguments().Length == 3)
        .MakeGenericMethod(tipo, argumentos[0], argumentos[1]);
    await (Task)push.Invoke(navegacao, [presenter, await Entrada(argumentos[0])]);
}

// Walks the base-type chain up to the closed PresentationModelBase<TIn, TOut>. It gives null when
// the type does not derive from it.
static Type Base(Type tipo)
{
    for (var t = tipo; t is not null; t = t.BaseType)
    {
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(PresentationModelBase<,>))
        {
            return t;
        }
    }
    return null;
}

async Task<object> Entrada(Type tipo)
{
    if (tipo == typeof(Solribex.Void))
    {
        return Solribex.Void.Value;
    }
    var tipoControlador = new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, (byte)1);
    if (tipo == typeof(IdentidadeTipoControlador[]))
    {
        return new[] { tipoControlador };
    }
    if (tipo == typeof(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>))
    {
        return Tuple.Create(FabricaIdentidadeAplicativo.Veiculo, tipoControlador);
    }
    (await bus.Send(new ObterSessaoDoDispositivo())).TryGetValue(out var sessao, out _);
    if (tipo == typeof(SessaoDoDispositivo))
    {
        return sessao;
    }
    if (tipo == typeof(IdentidadeTrabalho))
    {
        return sessao?.Comando.IdentidadeTrabalho;
    }
    // Any other input type cannot be built, and opening that screen fails with this message.
    throw new InvalidOperationException($"{tipo.Name}: entrada desconhecida");
}

// What a view binds: the map control and the culture setter.
void Vincular(object modelo)
{
    // A null model gives an empty list. Only writable properties that are still null are filled,
    // so values a screen already holds are kept when it is bound again.
    foreach (var propriedade in modelo?.GetType().GetProperties() ?? [])
    {
        // Every screen gets the same map instance.
        if (propriedade.CanWrite && propriedade.PropertyType == typeof(IMapa3DLight) && propriedade.GetValue(modelo) is null)
        {
            propriedade.SetValue(modelo, mapa);
        }
        else if (propriedade.CanWrite && propriedade.PropertyType == typeof(Action<CultureInfo>) && propriedade.GetValue(modelo) is null)
        {
            // The setter changes both the formatting culture and the UI culture of the thread that
            // calls it.
            propriedade.SetValue(modelo, (Action<CultureInfo>)(cultura => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = cultura));
        }
        else if (propriedade.CanWrite && propriedade.PropertyType == typeof(ICommand) && propriedade.Name.StartsWith("ShowPopUp") && propriedade.GetValue(modelo) is null)
        {
            propriedade.SetValue(modelo, new SynchronizedCommand(() => saida.WriteLine($"PopUp: {propriedade.Name}")));
        }
    }
}

static PropertyInfo Propriedade(object alvo, string nome) =>
    alvo.GetType().GetProperty(nome, BindingFlags.Public | BindingFlags.Instance)
        ?? throw new InvalidOperationException($"{nome}: propriedade não encontrada");

// Nullable types are unwrapped first. The text "null" gives null for reference and Nullable types,
// but for a plain value type it goes on to parsing.
static object Converter(string valor, Type tipo)
{
    var alvo = Nullable.GetUnderlyingType(tipo) ?? tipo;
    if (valor is null || (valor == "null" && (!alvo.IsValueType || alvo != tipo)))
    {
        return null;
    }
    if (alvo == typeof(string))
    {
        return valor;
    }
    if (alvo.IsEnum)
    {
        // Enum names match ignoring case.
        return Enum.Parse(alvo, valor, true);
    }
    if (alvo.IsPrimitive || alvo == typeof(decimal))
    {
        // Invariant culture means "2.5" is read as 2.5 whatever the current culture.
        return Convert.ChangeType(valor, alvo, CultureInfo.InvariantCulture);
    }
    // Other types need a constructor with one primitive parameter. The value is converted to that
    // parameter's type and passed in, so "3" for a type with a double constructor gives a new
    // instance built from 3.0.
    var construtor = alvo.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsPrimitive)
        ?? throw new InvalidOperationException($"{tipo.Name}: não sei converter");
    return construtor.Invoke([Convert.ChangeType(valor, construtor.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture)]);
}

void Imprimir(object modelo)
{
    if (modelo is null)
    {
        saida.WriteLine("== (nenhuma tela)");
        return;
    }
    saida.WriteLine($"== {modelo.GetType().Name}");
    foreach (var propriedade in modelo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
    {
        saida.WriteLine($"   {propriedade.Name} = {Ler(modelo, propriedade, 0)}");
    }
}

static string Ler(object alvo, PropertyInfo propriedade, int nivel)
{
    try
    {
        // Indexers print as empty text. A getter that throws prints "! message", so one failing
        // property does not stop the rest of the screen.
        return propriedade.GetIndexParameters().Length > 0 ? "" : Texto(propriedade.GetValue(alvo), nivel);
    }
    catch (Exception e)
    {
        return $"! {e.GetBaseException().Message}";
    }
}

// A value as text: objects two levels down, lists with their items.
static string Texto(object valor, int nivel)
{
    switch (valor)
    {
        case null:
            return "null";
        // Strings come before IEnumerable, so they print quoted and not as a list of characters.
        case string texto:
            return $"\"{texto}\"";
        case ICommand:
            return "(comando)";
        case IFormattable formatavel:
            return formatavel.ToString(null, CultureInfo.InvariantCulture);
        // Lists expand only below level 3 and show their first 20 items.
        case IEnumerable lista when nivel < 3:
            return "[" + string.Join(", ", lista.Cast<object>().Take(20).Select(item => Texto(item, nivel + 1))) + "]";
    }
    var tipo = valor.GetType();
    // Primitives, enums, System types, values at level 2 or deeper, and types that override
    // ToString (records, for example) print with ToString. Other objects list their public
    // properties one level down.
    if (tipo.IsPrimitive || tipo.IsEnum || nivel >= 2 || tipo.Namespace?.StartsWith("System") == true
        || tipo.GetMethod(nameof(ToString), Type.EmptyTypes).DeclaringType != typeof(object))
    {
        return valor.ToString();
    }
    return "{ " + string.Join(", ", tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Select(p => $"{p.Name} = {Ler(valor, p, nivel + 1)}")) + " }";
}
