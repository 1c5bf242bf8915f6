// Stand-in for the Solribex platform: replaces an application's record on a device
// (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo).
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;

/// <summary>An application's record on a device: its default configuration (controller type) and its parameters.</summary>
public sealed class DispositivoAplicativo<TParametros>
    where TParametros : new()
{
    public IdentidadeDispositivoAplicativo Identidade { get; init; } = new(null, null);

    public IdentidadeConfiguracaoAplicativo ConfiguracaoPadrao { get; set; } = new(null, 0);

    public TParametros Parametros { get; init; } = new();
}
