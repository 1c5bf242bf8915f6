// Stand-in for the Solribex platform: replaces the device-applying messages
// (Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando): the device's applying record for an application type.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;

public enum AvisosDispositivoAplicando
{
    DispositivoNaoEncontrado = 1,
}

public sealed record IdentidadeDispositivoAplicando(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTipoAplicacao IdentidadeTipoAplicacao);

public sealed record DispositivoAplicando;

public sealed record ObterOuInicializarDispositivoAplicando(IdentidadeDispositivo Solicitante, IdentidadeDispositivoAplicando Identidade)
    : IMensagem<Result<DispositivoAplicando, AvisosDispositivoAplicando>>;
