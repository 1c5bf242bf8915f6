// Stand-in for the Solribex platform: replaces the veiculo queries (Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;

public enum AvisosVeiculo
{
    Nenhum = 0,
    VeiculoNaoEncontrado,
}

public sealed record ObterVeiculo(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeVeiculo IdentidadeVeiculo)
    : IMensagem<Result<Veiculo, AvisosVeiculo>>;
