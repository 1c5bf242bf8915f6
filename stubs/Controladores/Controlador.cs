// Stand-in for the Solribex platform: replaces the running controller as the application layer sees it
// (Solribex.Maquina.Controladores.ModeloAplicacao.ModeloAplicacaoControlador).
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.ModeloAplicacaoControlador;

/// <summary>A started controller, with the status it had when started.</summary>
public sealed class Controlador(StatusControlador statusControlador)
{
    public StatusControlador StatusControlador { get; } = statusControlador;
}
