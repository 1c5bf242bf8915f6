// Stand-in for the Solribex platform: replaces the embedded devices' position sensors
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados).
using System.Text.Json.Serialization;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;

/// <summary>Kind of position sensor (antenna); written by name in the data file.</summary>
[JsonConverter(typeof(JsonStringEnumConverter<TipoSensorPosicao>))]
public enum TipoSensorPosicao
{
    Desligado = 0,
    Automatico,
    MoroAc2,
    SensoPosicaoAnalogicoGrosseiro,
    SensoPosicaoAnalogicoPreciso,
    SensoPosicaoSimuladoGrosseiro,
    SensoPosicaoSimuladoPreciso,
    SensoPosicaoFlightGearPreciso,
    SensoPosicaoRS232NMEAPreciso,
    SensoPosicaoRS232MessageJsonPreciso,
    SensoPosicaoRS232VWReduzidoPreciso,
    SensoPosicaoUDPNMEAPreciso,
    SensoPosicaoUDPMessageJsonPreciso,
    SensoPosicaoUDPVWReduzidoPreciso,
    SensoPosicaoTCPNMEAPreciso,
    SensoPosicaoTCPMessageJsonPreciso,
    SensoPosicaoTCPVWReduzidoPreciso,
    SensoPosicaoBluetoothNMEAPreciso,
    SensoPosicaoBluetoothMessageJsonPreciso,
}

/// <param name="Frequencia">Hz.</param>
/// <param name="Deslocamento">Antenna offset from the vehicle's reference point.</param>
/// <param name="VelocidadeMinima">km/h.</param>
public sealed record ConfiguracaoSensorPosicao(
    TipoSensorPosicao Tipo,
    double Frequencia,
    PositionUtm2D Deslocamento,
    double FilterF,
    double FilterK,
    double VelocidadeMinima);

public sealed class SensorPosicao
{
    public IdentidadeComponente Identidade { get; set; }

    public ConfiguracaoSensorPosicao Configuracao { get; set; }

    public Componente ToComponente() => new(Identidade);
}
