// Stand-in for the Solribex platform: replaces the Veículo app's record repository
// (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos), over the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;

public static class RepositorioDispositivoAplicativoVeiculo
{
    /// <summary>The Veículo app's record on device <paramref name="identidadeAplicacao"/>, asked by <paramref name="identidadeDispositivo"/>.</summary>
    public static Task<Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>> ObterOuInicializar(Bus bus, IdentidadeDispositivo identidadeDispositivo, IdentidadeDispositivo identidadeAplicacao, CancellationToken cancellationToken = default) =>
        bus.Send(new ObterOuInicializarDispositivoAplicativo<ParametrosAplicativoVeiculo>(identidadeDispositivo, new IdentidadeDispositivoAplicativo(identidadeAplicacao, FabricaIdentidadeAplicativo.Veiculo)), cancellationToken);

    public static Task<AvisosDispositivoAplicativo> Alterar(Bus bus, IdentidadeDispositivo identidadeDispositivo, DispositivoAplicativo<ParametrosAplicativoVeiculo> argumento, CancellationToken cancellationToken = default) =>
        bus.Send(new AlterarDispositivoAplicativo<ParametrosAplicativoVeiculo>(identidadeDispositivo, argumento), cancellationToken);
}
