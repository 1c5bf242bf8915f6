// Stand-in for the Solribex platform: replaces the vehicle controller's sensor identities
// (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores).
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;

public sealed record IdentidadeSensor(int Valor);

public static class FabricaIdentidadeSensorVeiculo
{
    public static readonly IdentidadeSensor DistanciaLinha = new(1);

    public static readonly IdentidadeSensor Velocidade = new(2);
}
