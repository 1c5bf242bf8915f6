// Stand-in for the Solribex platform: replaces the domain's operation identities (Solribex.Dominio.Mensagens.ModuloOperacao).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Dominio.Mensagens.ModuloOperacao;

public sealed record IdentidadeSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo, int Valor)
{
    public IdentidadeSessaoDoDispositivo()
        : this(new IdentidadeDispositivo(), 0)
    {
    }
}
