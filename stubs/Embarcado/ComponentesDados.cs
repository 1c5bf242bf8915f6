// Stand-in for the Solribex platform: replaces the embedded devices' components
// (Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados).
namespace Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

public sealed record IdentidadeComponente(int Valor);

public sealed record IdentidadeTipoComponente(int Valor);

public static class FabricaIdentidadeTipoComponente
{
    public static readonly IdentidadeTipoComponente EntradaAnalogica = new(1);

    public static readonly IdentidadeTipoComponente SensorPosicao = new(2);

    public static readonly IdentidadeTipoComponente SensorPosicaoPreciso = new(3);
}

public sealed record Componente(IdentidadeComponente Identidade);
