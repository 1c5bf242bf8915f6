// Stand-in for the Solribex platform: replaces the vehicle's sensor set (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores),
// which names the application of an alarm event (ApontamentoAlarmeAlterada<SensoresVeiculo>).
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;

public sealed class SensoresVeiculo
{
}
