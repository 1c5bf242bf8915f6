// Stand-in for the Solribex platform: replaces the alarm records queries (Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;

/// <summary>The query never fails: its warning is always 0 (none).</summary>
public enum AvisosApontamentoAlarme
{
}

/// <summary>A page (skip <see cref="Inicio"/>, take <see cref="Quantidade"/>) of the job's alarm records, oldest first unless <see cref="Decrescente"/>.</summary>
public sealed record ObterTodasApontamentosAlarmePorTrabalhoPorAplicacao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao, int Inicio, int Quantidade, bool Decrescente)
    : IMensagem<Result<PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme>>;
