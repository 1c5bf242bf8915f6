// Stand-in for the Solribex platform: replaces the embedded devices' precise position sensors
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;

/// <param name="Frequencia">Hz.</param>
/// <param name="Deslocamento">Antenna offset from the vehicle's reference point.</param>
/// <param name="Altura">Antenna height.</param>
/// <param name="VelocidadeMinima">km/h.</param>
public sealed record ConfiguracaoSensorPosicaoPreciso(
    TipoSensorPosicao Tipo,
    double Frequencia,
    PositionUtm2D Deslocamento,
    Metre Altura,
    double FilterF,
    double FilterK,
    double VelocidadeMinima);

public sealed class SensorPosicaoPreciso
{
    public IdentidadeComponente Identidade { get; set; }

    public ConfiguracaoSensorPosicaoPreciso Configuracao { get; set; }

    public Componente ToComponente() => new(Identidade);
}
