// Stand-in for the Solribex platform: replaces the continuous-telemetry queries (Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;

public enum AvisosTelemetriaContinua
{
    OperacaoRealizadaComSucesso = 0,
}

/// <summary>
/// A page (skip <see cref="Inicio"/>, take <see cref="Quantidade"/>) of the job's continuous telemetry with its geometry,
/// in recording order unless <see cref="Decrescente"/>; <see cref="Resumida"/> asks for the summarised records only.
/// </summary>
public sealed record ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao, int Inicio, int Quantidade, bool Decrescente, bool Resumida)
    : IMensagem<Result<PaginaResultado<TelemetriaContinuaGeometria>, AvisosTelemetriaContinua>>;
