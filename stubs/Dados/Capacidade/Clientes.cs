// Stand-in for the Solribex platform: replaces the client queries (Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;

public enum AvisosCliente
{
    ClienteNaoEncontrado = 1,
}

public sealed record ObterCliente(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeCliente IdentidadeCliente)
    : IMensagem<Result<Cliente, AvisosCliente>>;
