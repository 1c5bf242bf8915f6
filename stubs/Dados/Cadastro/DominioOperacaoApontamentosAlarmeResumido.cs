// Stand-in for the Solribex platform: replaces the summarised alarm-record event
// (Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido).
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarmeResumido;

/// <summary>Published when the device records a summarised alarm of an application whose sensors are <typeparamref name="TSensores"/>.</summary>
public sealed record ApontamentoAlarmeResumidoAlterada<TSensores>(ApontamentoAlarmeResumido ApontamentoAlarmeResumido);
