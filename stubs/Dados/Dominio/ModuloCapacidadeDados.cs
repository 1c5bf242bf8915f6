// Stand-in for the Solribex platform: replaces the domain's shared data (Solribex.Dominio.Mensagens.ModuloCapacidade.Dados):
// the device identity and the date-time of a record.
namespace Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

public sealed record IdentidadeDispositivo(int Valor)
{
    public IdentidadeDispositivo()
        : this(0)
    {
    }

    /// <summary>The server, as the requester of a query made on a device's behalf.</summary>
    public static IdentidadeDispositivo Servidor { get; } = new(0);
}

/// <summary>The date and time a record was made.</summary>
public readonly record struct DataHora(DateTime Valor)
{
    public DateTime ToDateTime() => Valor;
}
