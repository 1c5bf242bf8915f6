// Stand-in for the Solribex platform: replaces the core helpers of namespace Solribex
// (Void, Result, WithSync/NoSync, collection helpers, DisposableContainer).
using System.Runtime.CompilerServices;

namespace Solribex;

/// <summary>The "no data" type: the input or output of a screen that takes or gives nothing.</summary>
public readonly record struct Void
{
    public static Void Value => default;
}

/// <summary>A query's answer: a value, or the warning that explains why there is none.</summary>
public readonly struct Result<T, E>
{
    private readonly T valor;
    private readonly E avisos;
    private readonly bool temValor;

    private Result(T valor)
    {
        this.valor = valor;
        avisos = default;
        temValor = valor is not null;
    }

    private Result(E avisos)
    {
        valor = default;
        this.avisos = avisos;
        temValor = false;
    }

    /// <summary>True when there is a value; <paramref name="avisos"/> is the warning either way.</summary>
    public bool TryGetValue(out T value, out E avisos)
    {
        value = valor;
        avisos = this.avisos;
        return temValor;
    }

    public static implicit operator Result<T, E>(T valor) => new(valor);

    public static implicit operator Result<T, E>(E avisos) => new(avisos);

    public override string ToString() => temValor ? valor.ToString() : avisos.ToString();
}

public static class SyncExtensions
{
    /// <summary>Continues on the captured synchronization context.</summary>
    public static ConfiguredTaskAwaitable WithSync(this Task task) => task.ConfigureAwait(true);

    public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> task) => task.ConfigureAwait(true);

    /// <summary>Continues on any thread.</summary>
    public static ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);

    public static ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);
}

public static class CollectionExtensions
{
    public static void AddRange<T>(this ICollection<T> colecao, IEnumerable<T> itens)
    {
        foreach (var item in itens)
        {
            colecao.Add(item);
        }
    }

    /// <summary>The items as a plain sequence that cannot be cast back to the collection.</summary>
    public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> itens)
    {
        foreach (var item in itens)
        {
            yield return item;
        }
    }

    public static bool IsNull<T>(this T valor) => valor is null;
}

/// <summary>Disposes, together, everything added to it.</summary>
public sealed class DisposableContainer : IDisposable
{
    private readonly List<IDisposable> itens = [];

    public void Add(IDisposable item)
    {
        lock (itens)
        {
            itens.Add(item);
        }
    }

    public void Dispose()
    {
        IDisposable[] copia;
        lock (itens)
        {
            copia = [.. itens];
            itens.Clear();
        }
        foreach (var item in copia)
        {
            item.Dispose();
        }
    }
}
