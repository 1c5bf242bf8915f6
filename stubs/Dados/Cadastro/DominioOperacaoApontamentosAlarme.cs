// Stand-in for the Solribex platform: replaces the alarm-record event (Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme).
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;

/// <summary>Published when the device records an alarm of an application whose sensors are <typeparamref name="TSensores"/>.</summary>
public sealed record ApontamentoAlarmeAlterada<TSensores>(ApontamentoAlarme ApontamentoAlarme);
