// Stand-in for the Solribex platform: replaces the alarm-record data (Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

/// <summary>An alarm of an application type: its number (0 = no alarm) and its name.</summary>
public sealed record IdentidadeAlarme(IdentidadeTipoAplicacao IdentidadeTipoAplicacao, int Valor, string Nome);

public sealed record IdentidadeApontamentoAlarme(IdentidadeAlarme IdentidadeAlarme, DataHora DataHora);

/// <summary>An alarm the device recorded while working on a job.</summary>
public sealed record ApontamentoAlarme(IdentidadeApontamentoAlarme Identidade);
