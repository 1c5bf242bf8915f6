// Stand-in for the Solribex platform: replaces the simulated components' warnings
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado).
namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;

public enum AvisosComponenteSimulado
{
    Sucesso = 0,
    PortaInvalida,
    EntradaAnalogicaNaoEncontrada,
    RedeDesconectada,
}
