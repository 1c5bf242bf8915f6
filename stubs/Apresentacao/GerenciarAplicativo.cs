// Stand-in for the Solribex platform: replaces the app-start contract (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos)
// that the platform (here the host) calls to start an app.
namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;

public interface AplicativoVeiculo
{
    /// <summary>Starts the app; ends when the app's first screen ends.</summary>
    Task Iniciar(CancellationToken cancellationToken);
}
