// Stand-in for the Solribex platform: replaces the presentation-model base, the presenter and the factory
// (Solribex.Presentation.View.UseCase). A screen runs under the console NavigationController.
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Presentation.View.UseCase;

/// <summary>
/// A screen's model: started with <typeparamref name="TIn"/> by a push; it ends with a
/// <typeparamref name="TOut"/> by <see cref="Finish"/>, or with the default when popped.
/// </summary>
public abstract class PresentationModelBase<TIn, TOut> : IDisposable
{
    private NavigationController navigationController;

    /// <summary>No view binds in the console, so nothing listens.</summary>
    public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    protected abstract Task OnRunStarting(TIn input);

    protected virtual Task OnRunFinishing() => Task.CompletedTask;

    /// <summary>Ends the screen with <paramref name="output"/>; false when it is not running.</summary>
    protected Task<bool> Finish(TOut output)
        => navigationController?.Encerrar(this, output) ?? Task.FromResult(false);

    internal Task Iniciar(TIn input, NavigationController navigationController)
    {
        this.navigationController = navigationController;
        return OnRunStarting(input);
    }

    internal Task Finalizar() => OnRunFinishing();
}

/// <summary>Holds a screen's model; the container builds it from the model.</summary>
public class PresenterBase<M, TIn, TOut>(M model)
    where M : PresentationModelBase<TIn, TOut>
{
    public M Model { get; } = model;
}

/// <summary>Resolves a new <typeparamref name="T"/> from the container on each call.</summary>
public class Factory<T>(IServiceProvider serviceProvider)
{
    public T Create() => serviceProvider.GetRequiredService<T>();
}
