// Stand-in for the Solribex platform: replaces the machine database's storage: its sections of the JSON data file (device, clients,
// session, operators, vehicles, jobs, the app record, controlling records, work sessions, alarms, continuous telemetry).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;

namespace Solribex.Plataforma;

public sealed partial class Armazem
{
    public DispositivoJson Dispositivo { get; set; }

    public List<ClienteJson> Clientes { get; set; } = [];

    /// <summary>The device's open session.</summary>
    public SessaoJson Sessao { get; set; }

    public List<CadastroJson> Operadores { get; set; } = [];

    public List<CadastroJson> Veiculos { get; set; } = [];

    public List<TrabalhoJson> Trabalhos { get; set; } = [];

    /// <summary>The app's record on the device (made with default values when missing).</summary>
    public AplicativoJson Aplicativo { get; set; }

    public List<DispositivoControlandoJson> DispositivosControlando { get; set; } = [];

    public List<SessaoDeTrabalhoJson> SessoesDeTrabalho { get; set; } = [];

    public List<AlarmeJson> Alarmes { get; set; } = [];

    public List<TelemetriaJson> Telemetrias { get; set; } = [];
}

public sealed class DispositivoJson
{
    public int Id { get; set; }

    public string NumeroSerie { get; set; }

    public int? Cliente { get; set; }

    /// <summary>A <c>TipoLinguagem.Tipo</c> name, e.g. <c>PortuguesBrasil</c>.</summary>
    public string Linguagem { get; set; }
}

public sealed class ClienteJson
{
    public int Id { get; set; }

    public string Nome { get; set; }

    /// <summary>A <c>TipoEmpresa</c> name, e.g. <c>Produtor</c>.</summary>
    public string TipoEmpresa { get; set; }
}

public sealed class SessaoJson
{
    public int Id { get; set; }

    public int? Operador { get; set; }

    public int? Veiculo { get; set; }

    public int? Trabalho { get; set; }
}

/// <summary>An operator or a vehicle.</summary>
public sealed class CadastroJson
{
    public int Id { get; set; }

    public string Nome { get; set; }
}

public sealed class TrabalhoJson
{
    public int Id { get; set; }

    public string Nome { get; set; }

    /// <summary>The field's outline, [latitude, longitude] pairs in degrees; null when the job has none.</summary>
    public double[][] Contorno { get; set; }
}

public sealed class AplicativoJson
{
    /// <summary>The controller type: 0 none, 1 Guia 2D, 2 Guia 3D, 3 Piloto.</summary>
    public ushort ConfiguracaoPadrao { get; set; }

    public string Porta { get; set; }

    public uint? Baudrate { get; set; }

    public TipoSensorPosicao? TipoAntena { get; set; }

    /// <summary>An <c>EnumIdioma</c> name, e.g. <c>PortugucesBrasil</c>; null when not chosen.</summary>
    public string Idioma { get; set; }
}

/// <summary>A controller type's set-up: 1 the implement (offset, sections, speeds), 2 the light bar.</summary>
public sealed class DispositivoControlandoJson
{
    public byte Tipo { get; set; }

    /// <summary>[x, y] in metres.</summary>
    public double[] Deslocamento { get; set; } = [0, 0];

    /// <summary>Section widths in metres.</summary>
    public double[] Secoes { get; set; } = [];

    public float? VelocidadeMinima { get; set; }

    public float? VelocidadeMaxima { get; set; }

    public float? DistanciaEntrePontosBarraDeLuz { get; set; }

    public float? DistanciaDeRealinhamento { get; set; }
}

public sealed class SessaoDeTrabalhoJson
{
    public int Trabalho { get; set; }

    /// <summary>By indicator name (<c>tempoTrabalhando</c>, <c>areaTrabalhada</c>…; case ignored).</summary>
    public Dictionary<string, float> Indicadores { get; set; } = [];
}

public sealed class AlarmeJson
{
    public int Trabalho { get; set; }

    /// <summary>The alarm's number (0 = no alarm).</summary>
    public int Alarme { get; set; }

    public string Nome { get; set; }

    public DateTime DataHora { get; set; }

    public bool Resumido { get; set; }
}

public sealed class TelemetriaJson
{
    public int Trabalho { get; set; }

    public List<SecaoTelemetriaJson> Secoes { get; set; } = [];
}

public sealed class SecaoTelemetriaJson
{
    /// <summary>The ground the section covered, [latitude, longitude] pairs in degrees.</summary>
    public double[][] Geometria { get; set; } = [];

    /// <summary>Distance from the guidance line, metres.</summary>
    public float DistanciaLinha { get; set; }

    /// <summary>km/h.</summary>
    public float Velocidade { get; set; }
}
