// Stand-in for the Solribex platform: replaces the summarised alarm records queries (Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;

/// <summary>The query never fails: its warning is always 0 (none).</summary>
public enum AvisosApontamentoAlarmeResumido
{
}

/// <summary>A page (skip <see cref="Inicio"/>, take <see cref="Quantidade"/>) of the job's summarised alarm records, oldest first unless <see cref="Decrescente"/>.</summary>
public sealed record ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao, int Inicio, int Quantidade, bool Decrescente)
    : IMensagem<Result<PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido>>;
