// Stand-in for the Solribex platform: replaces the work-session data (Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados).
namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

/// <summary>One work session of a job, with the indicators it recorded.</summary>
public sealed record SessaoDeTrabalho(ColecaoValorIndicador ColecaoValorIndicador);

public sealed record ColecaoValorIndicador(ValorIndicador[] ListaIndicadores);

/// <summary>An indicator's value, by the indicator's name (e.g. <c>TempoTrabalhando</c>).</summary>
public sealed record ValorIndicador(string Nome, float Valor);
