// Stand-in for the Solribex platform: replaces the query page of the data model (Solribex.Framework.Modelo.Consulta).
namespace Solribex.Framework.Modelo.Consulta;

/// <summary>One page of a query's items.</summary>
public class PaginaResultado<T>(IEnumerable<T> itens)
{
    public T[] Itens { get; } = [.. itens];
}
