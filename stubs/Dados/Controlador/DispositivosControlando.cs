// Stand-in for the Solribex platform: replaces the device-controlling messages
// (Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando): a controller type's set-up on a device.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;

public enum AvisosDispositivoControlando
{
    Nenhum = 0,
    Completo = 0,
    DispositivoControlandoNaoEncontrado,
}

public sealed record ObterDispositivoControlando(IdentidadeDispositivo Solicitante, IdentidadeDispositivoControlando Identidade)
    : IMensagem<Result<DispositivoControlando, AvisosDispositivoControlando>>;

/// <summary>Writes the record (made when there is none for its identity).</summary>
public sealed record AlterarDispositivoControlando(IdentidadeDispositivo Solicitante, DispositivoControlando DispositivoControlando)
    : IMensagem<AvisosDispositivoControlando>;
