// Stand-in for the Solribex platform: replaces the application identity (Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados).
namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

public sealed record IdentidadeAplicativo(int Valor)
{
    public IdentidadeAplicativo()
        : this(0)
    {
    }
}
