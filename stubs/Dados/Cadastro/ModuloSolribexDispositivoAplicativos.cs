// Stand-in for the Solribex platform: replaces the Solribex app's record repository
// (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.DispositivoAplicativos), over the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.DispositivoAplicativos;

public static class RepositorioDispositivoAplicativoSolribex
{
    /// <summary>The platform app's identity.</summary>
    private static readonly IdentidadeAplicativo AplicativoSolribex = new(0);

    public static Task<Result<DispositivoAplicativo<ParametrosAplicativoSolribex>, AvisosDispositivoAplicativo>> ObterOuInicializar(Bus bus, IdentidadeDispositivo identidadeDispositivo, IdentidadeDispositivo identidadeAplicacao, CancellationToken cancellationToken = default) =>
        bus.Send(new ObterOuInicializarDispositivoAplicativo<ParametrosAplicativoSolribex>(identidadeDispositivo, new IdentidadeDispositivoAplicativo(identidadeAplicacao, AplicativoSolribex)), cancellationToken);
}
