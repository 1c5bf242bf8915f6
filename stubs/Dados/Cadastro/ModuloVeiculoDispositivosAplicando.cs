// Stand-in for the Solribex platform: replaces the vehicle's device-applying repository
// (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando), over the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;

public static class RepositorioDispositivoAplicandoVeiculo
{
    public static Task<Result<DispositivoAplicando, AvisosDispositivoAplicando>> ObterOuInicializar(Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo, CancellationToken cancellationToken = default) =>
        bus.Send(new ObterOuInicializarDispositivoAplicando(solicitante, new IdentidadeDispositivoAplicando(identidadeDispositivo, IdentidadeTipoAplicacao.Veiculo)), cancellationToken);
}
