// Stand-in for the Solribex platform: replaces the operador queries (Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;

public enum AvisosOperador
{
    Nenhum = 0,
    OperadorNaoEncontrado,
}

public sealed record ObterOperador(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeOperador IdentidadeOperador)
    : IMensagem<Result<Operador, AvisosOperador>>;
