// Stand-in for the Solribex platform: replaces the query page of the data model (Solribex.Framework.Modelo.Consulta).
using System.Collections;

namespace Solribex.Framework.Modelo.Consulta;

/// <summary>One page of a query's items.</summary>
public class PaginaResultado<T>(IEnumerable<T> itens) : IEnumerable<T>
{
    public T[] Itens { get; } = [.. itens];

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Itens).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
