// Stand-in for the Solribex platform: replaces the context switch (Solribex.Threading):
// `await context.SwitchTo()` continues on that synchronization context.
using System.Runtime.CompilerServices;

namespace Solribex.Threading;

public static class ContextSwitcher
{
    public static Awaitable SwitchTo(this SynchronizationContext context) => new(context);

    public readonly struct Awaitable(SynchronizationContext context) : INotifyCompletion
    {
        public Awaitable GetAwaiter() => this;

        public bool IsCompleted => SynchronizationContext.Current == context;

        public void OnCompleted(Action continuation) => context.Post(_ => continuation(), null);

        public void GetResult()
        {
        }
    }
}
