// Stand-in for the Solribex platform: replaces the theoretical components (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico).
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico;

/// <summary>Where a section sits on the implement.</summary>
public enum LocalControlador
{
    Direita,
}
