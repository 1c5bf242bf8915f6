// Stand-in for the Solribex platform: replaces the message bus (Solribex.Framework.Aplicacao.Messaging).
// In process: Send calls the one handler registered for the message's type; events go to every handler
// registered for their type.
namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>A message answered with a <typeparamref name="TResposta"/>.</summary>
public interface IMensagem<TResposta>
{
}

public class Bus
{
    private readonly Dictionary<Type, Func<object, CancellationToken, Task<object>>> handlers = [];
    private readonly Dictionary<Type, List<Func<object, CancellationToken, Task>>> eventHandlers = [];

    public async Task<TResposta> Send<TResposta>(IMensagem<TResposta> mensagem, CancellationToken cancellationToken = default)
    {
        Func<object, CancellationToken, Task<object>> handler;
        lock (handlers)
        {
            if (!handlers.TryGetValue(mensagem.GetType(), out handler))
            {
                throw new InvalidOperationException($"No handler for {mensagem.GetType().Name}");
            }
        }
        return (TResposta)await handler(mensagem, cancellationToken).ConfigureAwait(false);
    }

    public void RegisterHandler<TMensagem, TResposta>(Func<TMensagem, CancellationToken, Task<TResposta>> handler)
        where TMensagem : IMensagem<TResposta>
    {
        lock (handlers)
        {
            handlers[typeof(TMensagem)] = async (mensagem, cancellationToken) => await handler((TMensagem)mensagem, cancellationToken).ConfigureAwait(false);
        }
    }

    public IDisposable RegisterEventHandler<TEvento>(Func<TEvento, CancellationToken, Task> handler)
    {
        Func<object, CancellationToken, Task> entrada = (evento, cancellationToken) => handler((TEvento)evento, cancellationToken);
        lock (eventHandlers)
        {
            if (!eventHandlers.TryGetValue(typeof(TEvento), out var lista))
            {
                eventHandlers[typeof(TEvento)] = lista = [];
            }
            lista.Add(entrada);
        }
        return new Registro(() => { lock (eventHandlers) { eventHandlers[typeof(TEvento)].Remove(entrada); } });
    }

    public async Task Publish<TEvento>(TEvento evento, CancellationToken cancellationToken = default)
    {
        List<Func<object, CancellationToken, Task>> copia;
        lock (eventHandlers)
        {
            copia = eventHandlers.TryGetValue(evento.GetType(), out var lista) ? [.. lista] : [];
        }
        foreach (var handler in copia)
        {
            await handler(evento, cancellationToken).ConfigureAwait(false);
        }
    }

    private sealed class Registro(Action remover) : IDisposable
    {
        public void Dispose() => remover();
    }
}
