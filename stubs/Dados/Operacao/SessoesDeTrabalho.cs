// Stand-in for the Solribex platform: replaces the work-session queries (Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;

/// <summary>The query never fails: its warning is always 0 (none).</summary>
public enum AvisosSessaoDeTrabalho
{
}

/// <summary>A page (skip <see cref="Inicio"/>, take <see cref="Quantidade"/>) of the job's work sessions, oldest first unless <see cref="Decrescente"/>.</summary>
public sealed record ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao, int Inicio, int Quantidade, bool Decrescente)
    : IMensagem<Result<PaginaResultado<SessaoDeTrabalho>, AvisosSessaoDeTrabalho>>;
