// Stand-in for the Solribex platform: replaces the summarised alarm-record data
// (Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;

public sealed record IdentidadeApontamentoAlarmeResumido(IdentidadeAlarme IdentidadeAlarme, DataHora DataHora);

/// <summary>A summarised alarm (one record for a run of the same alarm).</summary>
public sealed record ApontamentoAlarmeResumido(IdentidadeApontamentoAlarmeResumido Identidade);
