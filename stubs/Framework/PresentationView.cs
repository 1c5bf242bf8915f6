// Stand-in for the Solribex platform: replaces the view services (Solribex.Presentation.View) with a console:
// the navigation stack, the message and file dialogs (a TextWriter and a TextReader) and the commands.
using Solribex.Presentation.Resources;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Presentation.View;

/// <summary>
/// The stack of running screens. A push starts the screen (<c>OnRunStarting</c>) and its task ends with the
/// screen's output when the screen ends, by <c>Finish</c> or by a pop (then the output is the default);
/// an ending screen runs <c>OnRunFinishing</c> and is disposed.
/// </summary>
public class NavigationController
{
    private readonly List<Tela> pilha = [];

    /// <summary>Raised after every push and every pop.</summary>
    public event EventHandler Navegou;

    /// <summary>The running screens' models, bottom first.</summary>
    public IReadOnlyList<object> Pilha
    {
        get
        {
            lock (pilha)
            {
                return [.. pilha.Select(tela => tela.Modelo)];
            }
        }
    }

    /// <summary>The top screen's model, or null.</summary>
    public object Topo
    {
        get
        {
            lock (pilha)
            {
                return pilha.Count == 0 ? null : pilha[^1].Modelo;
            }
        }
    }

    public Task PushAsync<M>(PresenterBase<M, Void, Void> presenter)
        where M : PresentationModelBase<Void, Void>
        => Executar<Void, Void>(presenter.Model, Void.Value);

    public Task PushAsync<M, TIn>(PresenterBase<M, TIn, Void> presenter, TIn input)
        where M : PresentationModelBase<TIn, Void>
        => Executar<TIn, Void>(presenter.Model, input);

    public Task<TOut> PushAsync<M, TIn, TOut>(PresenterBase<M, TIn, TOut> presenter, TIn input)
        where M : PresentationModelBase<TIn, TOut>
        => Executar<TIn, TOut>(presenter.Model, input);

    /// <summary>Ends the screen of <paramref name="model"/>; false when it is not running.</summary>
    public Task<bool> PopAsync<TIn>(PresentationModelBase<TIn, Void> model) => Encerrar(model, Void.Value);

    /// <summary>Ends the top screen (the back key); false when there is none.</summary>
    public Task<bool> PopAsync()
    {
        Tela topo;
        lock (pilha)
        {
            topo = pilha.Count == 0 ? null : pilha[^1];
        }
        return topo?.Encerrar(this) ?? Task.FromResult(false);
    }

    internal async Task<bool> Encerrar<TIn, TOut>(PresentationModelBase<TIn, TOut> modelo, TOut saida)
    {
        Tela<TIn, TOut> tela;
        lock (pilha)
        {
            tela = pilha.OfType<Tela<TIn, TOut>>().LastOrDefault(t => ReferenceEquals(t.Modelo, modelo));
            if (tela is null)
            {
                return false;
            }
            pilha.Remove(tela);
        }
        try
        {
            await modelo.Finalizar();
        }
        finally
        {
            modelo.Dispose();
            tela.Fim.TrySetResult(saida);
            Navegou?.Invoke(this, EventArgs.Empty);
        }
        return true;
    }

    private async Task<TOut> Executar<TIn, TOut>(PresentationModelBase<TIn, TOut> modelo, TIn entrada)
    {
        var tela = new Tela<TIn, TOut>(modelo);
        lock (pilha)
        {
            pilha.Add(tela);
        }
        Task inicio;
        try
        {
            inicio = modelo.Iniciar(entrada, this);
        }
        catch (Exception e)
        {
            inicio = Task.FromException(e);
        }
        Navegou?.Invoke(this, EventArgs.Empty);
        try
        {
            await inicio;
        }
        catch
        {
            await Encerrar(modelo, default);
            throw;
        }
        return await tela.Fim.Task;
    }

    private abstract class Tela
    {
        public abstract object Modelo { get; }

        public abstract Task<bool> Encerrar(NavigationController navigationController);
    }

    private sealed class Tela<TIn, TOut>(PresentationModelBase<TIn, TOut> modelo) : Tela
    {
        public TaskCompletionSource<TOut> Fim { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public override object Modelo => modelo;

        public override Task<bool> Encerrar(NavigationController navigationController)
            => navigationController.Encerrar(modelo, default);
    }
}

public enum EventLevel
{
    Medium,
    Error,
}

public enum MessageDialogResult
{
    None,
    OK,
    Cancel,
    No,
}

/// <summary>Writes messages to a writer; a question reads its answer (s/n) from a reader.</summary>
public class MessageDialog(TextReader entrada, TextWriter saida)
{
    /// <summary>Shows the message; the answer is the button it offers.</summary>
    public Task<MessageDialogResult> ShowAsync(string menssagem, string titulo = null,
        EventLevel eventoLevel = EventLevel.Medium, MessageDialogResult botao = MessageDialogResult.OK)
    {
        saida.WriteLine(string.IsNullOrEmpty(titulo)
            ? string.Format(TextosConsole.Mensagem, eventoLevel, menssagem)
            : string.Format(TextosConsole.MensagemComTitulo, eventoLevel, titulo, menssagem));
        return Task.FromResult(botao);
    }

    /// <summary>Asks until the answer is s (OK) or n (No); Cancel when the input ends.</summary>
    public async Task<MessageDialogResult> ShowQuestionAsync(string menssagem, string titulo = null)
    {
        while (true)
        {
            saida.WriteLine(string.IsNullOrEmpty(titulo)
                ? string.Format(TextosConsole.Pergunta, menssagem)
                : string.Format(TextosConsole.PerguntaComTitulo, titulo, menssagem));
            var resposta = await entrada.ReadLineAsync();
            if (resposta is null)
            {
                return MessageDialogResult.Cancel;
            }
            resposta = resposta.Trim();
            if (resposta.Equals(TextosConsole.Sim, StringComparison.OrdinalIgnoreCase))
            {
                return MessageDialogResult.OK;
            }
            if (resposta.Equals(TextosConsole.Nao, StringComparison.OrdinalIgnoreCase))
            {
                return MessageDialogResult.No;
            }
        }
    }
}

/// <summary>Reads a file's path from a reader.</summary>
public class OpenFileDialog(TextReader entrada, TextWriter saida)
{
    /// <summary>The chosen files by name, with their contents; empty when none is given.</summary>
    public async Task<IReadOnlyDictionary<string, Stream>> OpenAsync(bool multiselecao, IEnumerable<string> filtros)
    {
        var aceitos = filtros.Select(filtro => filtro.TrimStart('*', '.')).ToArray();
        saida.WriteLine(string.Format(TextosConsole.Arquivo, string.Join(", ", aceitos)));
        var caminho = (await entrada.ReadLineAsync() ?? string.Empty).Trim().Trim('"');
        var arquivos = new Dictionary<string, Stream>();
        if (caminho.Length == 0)
        {
            return arquivos;
        }
        var extensao = Path.GetExtension(caminho).TrimStart('.');
        if (!File.Exists(caminho) || !aceitos.Any(f => f == "*" || f.Equals(extensao, StringComparison.OrdinalIgnoreCase)))
        {
            saida.WriteLine(string.Format(TextosConsole.ArquivoRecusado, caminho));
            return arquivos;
        }
        arquivos[Path.GetFileName(caminho)] = new MemoryStream(await File.ReadAllBytesAsync(caminho));
        return arquivos;
    }
}

/// <summary>How a command behaves while it runs; in this stand-in every behaviour is the same: no second run.</summary>
public enum SynchronizationBehavior
{
    Disable,
    Ignore,
    IgnoreIfStopped,
    NoConcurrentExecution,
    BusyIndicator,
    Asynchronously,
    ModeloApresentacao,
}

/// <summary>
/// A command that does not start again while it runs (CanExecute is false meanwhile).
/// <see cref="ExecuteAsync"/> gives the run's task, so a host can wait for the command to end.
/// </summary>
public class SynchronizedCommand : System.Windows.Input.ICommand
{
    private readonly Func<object, Task> executar;
    private bool executando;

    public SynchronizedCommand(Action execute, SynchronizationBehavior synchronizationBehavior = SynchronizationBehavior.Disable,
        bool respectSynchronizationBehaviourWhileExecuting = false)
        : this(() =>
        {
            execute();
            return Task.CompletedTask;
        }, synchronizationBehavior, respectSynchronizationBehaviourWhileExecuting)
    {
    }

    public SynchronizedCommand(Func<Task> execute, SynchronizationBehavior synchronizationBehavior = SynchronizationBehavior.Disable,
        bool respectSynchronizationBehaviourWhileExecuting = false)
        : this(_ => execute())
    {
    }

    /// <summary>A command that hands its parameter on (the platform's import and selection commands).</summary>
    public SynchronizedCommand(Func<object, Task> execute)
    {
        executar = execute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter) => !executando;

    public void Execute(object parameter)
    {
        ExecuteAsync(parameter).ContinueWith(
            run => Console.Error.WriteLine(run.Exception?.GetBaseException()),
            TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>Runs the command and gives its run; a completed task when it is already running.</summary>
    public Task ExecuteAsync(object parameter) => executando ? Task.CompletedTask : Executar(parameter);

    private async Task Executar(object parameter)
    {
        executando = true;
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        try
        {
            await executar(parameter);
        }
        finally
        {
            executando = false;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
