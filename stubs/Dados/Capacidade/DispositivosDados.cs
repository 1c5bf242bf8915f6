// Stand-in for the Solribex platform: replaces the device data (Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

public sealed record NumeroSerieDoDispositivo(string NumeroSerie, IdentidadeCliente IdentidadeCliente);

public sealed record Dispositivo(TipoLinguagem TipoLinguagem);

/// <summary>The language the device's user chose.</summary>
public sealed record TipoLinguagem(TipoLinguagem.Tipo Linguagem)
{
    public enum Tipo
    {
        PortuguesBrasil,
        EspanholArgentina,
        InglesEstadosUnidos,
        ItalianoItalia,
        MalaioMalasia,
        IndonesioIndonesia,
    }
}

/// <summary>A device's registration as the server gives it.</summary>
public sealed class InformacoesDispositivo
{
    public IdentidadeDispositivo Identidade { get; set; }

    public TipoEmpresa TipoEmpresa { get; set; }
}
