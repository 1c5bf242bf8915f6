// Stand-in for the Solribex platform: replaces the controller-type identity
// (Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados).
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

public sealed record IdentidadeTipoControlador(IdentidadeTipoAplicacao IdentidadeTipoAplicacao, byte Valor)
{
    public IdentidadeTipoControlador()
        : this(null, 0)
    {
    }
}
