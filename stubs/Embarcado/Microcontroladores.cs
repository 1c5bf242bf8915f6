// Stand-in for the Solribex platform: replaces the embedded devices' network kinds
// (Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados).
namespace Solribex.Maquina.Mensagens.ModuloEmbarcado.Microcontroladores.Dados;

public sealed record RedeDispositivo(RedeDispositivo.Tipo TipoRede)
{
    public enum Tipo
    {
        SerialPort = 0,
    }
}
