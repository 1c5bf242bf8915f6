// Stand-in for the Solribex platform: a command that hands its parameter on (the stand-in's SynchronizedCommand takes none),
// for the controller's import commands and the job manager's selection.
using System.Windows.Input;

namespace Solribex.Plataforma;

internal sealed class ComandoComParametro(Func<object, Task> executar) : ICommand
{
    private bool executando;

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
