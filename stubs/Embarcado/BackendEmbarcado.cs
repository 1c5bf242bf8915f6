// Stand-in for the Solribex platform: replaces the embedded devices behind the bus: position sensors and analog inputs from the
// store, the simulated sensors switched on (recorded in it), Configuracao*Alterada and, after connecting, the inputs' status.
using System.Text.Json.Serialization;
using Solribex.Maquina.Embarcado.Componentes.Mensagens;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Plataforma;

public sealed partial class Armazem
{
    public List<SensorPosicaoDados> SensoresPosicao { get; set; } = [];

    public List<EntradaAnalogicaDados> EntradasAnalogicas { get; set; } = [];

    /// <summary>The simulated position sensors switched on (written by the backend).</summary>
    public List<SensorSimuladoDados> SensoresSimulados { get; set; } = [];
}

/// <summary>A position sensor of the device; <see cref="Preciso"/> tells the precise ones.</summary>
public sealed class SensorPosicaoDados
{
    public int Componente { get; set; }

    public bool Preciso { get; set; }

    public TipoSensorPosicao Tipo { get; set; }

    /// <summary>Hz.</summary>
    public double Frequencia { get; set; }

    /// <summary>[x, y] m.</summary>
    public double[] Deslocamento { get; set; } = [0, 0];

    /// <summary>m (precise sensors).</summary>
    public double Altura { get; set; }

    public double FilterF { get; set; }

    public double FilterK { get; set; }

    /// <summary>km/h.</summary>
    public double VelocidadeMinima { get; set; }
}

public sealed class EntradaAnalogicaDados
{
    public int Componente { get; set; }

    /// <summary>The configuration written to it; null (or absent) while it has none.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public ConfiguracaoEntradaAnalogica Configuracao { get; set; }
}

[JsonConverter(typeof(JsonStringEnumConverter<ModuloSensorSimulado>))]
public enum ModuloSensorSimulado
{
    Serial,
    Arquivo,
    FlightGear,
    Analogico,
}

/// <summary>A simulated position sensor switched on, with what it was started with.</summary>
public sealed class SensorSimuladoDados
{
    public ModuloSensorSimulado Modulo { get; set; }

    public bool Preciso { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string Porta { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public uint? Baudrate { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public TipoSensorPosicao? Tipo { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string Arquivo { get; set; }

    /// <summary>ms between the file's positions.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? Intervalo { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string Servidor { get; set; }

    /// <summary>[lat, lon] of the analog sensor's start.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public double[] Posicao { get; set; }

    /// <summary>km/h.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public double? VelocidadeLinear { get; set; }

    /// <summary>°/s.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public double? VelocidadeAngular { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? EntradaEixoX { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public int? EntradaEixoY { get; set; }
}

public sealed partial class Backend
{
    /// <summary>The device reports its inputs a moment after connecting (the app listens once the connection answers).</summary>
    private static readonly TimeSpan AtrasoStatusEntradas = TimeSpan.FromMilliseconds(250);

    private bool redeConectada;

    partial void RegistrarEmbarcado()
    {
        Registrar<ObterTodosSensoresPosicao, Result<SensorPosicao[], AvisosSensorPosicao>>(m =>
        {
            var sensores = BuscarSensoresPosicao(false).Where(s => m.Tipo is null || s.Tipo == m.Tipo).Select(ParaSensorPosicao).ToArray();
            return sensores.Length > 0 ? sensores : AvisosSensorPosicao.SensorPosicaoNaoEncontrado;
        });
        Registrar<ObterTodosSensoresPosicaoPreciso, Result<SensorPosicaoPreciso[], AvisosSensorPosicaoPreciso>>(m =>
        {
            var sensores = BuscarSensoresPosicao(true).Where(s => m.Tipo is null || s.Tipo == m.Tipo).Select(ParaSensorPosicaoPreciso).ToArray();
            return sensores.Length > 0 ? sensores : AvisosSensorPosicaoPreciso.SensorPosicaoPrecisoNaoEncontrado;
        });
        Registrar<ObterSensorPosicao, Result<SensorPosicao, AvisosSensorPosicao>>(m =>
            BuscarSensorPosicao(m.IdentidadeComponente, false) is { } dados ? ParaSensorPosicao(dados) : AvisosSensorPosicao.SensorPosicaoNaoEncontrado);
        Registrar<ObterSensorPosicaoPreciso, Result<SensorPosicaoPreciso, AvisosSensorPosicaoPreciso>>(m =>
            BuscarSensorPosicao(m.IdentidadeComponente, true) is { } dados ? ParaSensorPosicaoPreciso(dados) : AvisosSensorPosicaoPreciso.SensorPosicaoPrecisoNaoEncontrado);
        Bus.RegisterHandler<ConfigurarSensorPosicao, AvisosSensorPosicao>(async (m, ct) =>
            m.Configuracao is { } c && await ConfigurarSensor(m.IdentidadeComponente, false, new ConfiguracaoSensorPosicaoAlterada(m.IdentidadeComponente, c), ct, dados =>
                (dados.Tipo, dados.Frequencia, dados.Deslocamento, dados.FilterF, dados.FilterK, dados.VelocidadeMinima) =
                    (c.Tipo, c.Frequencia, [c.Deslocamento.X.Value, c.Deslocamento.Y.Value], c.FilterF, c.FilterK, c.VelocidadeMinima))
                ? AvisosSensorPosicao.Sucesso
                : AvisosSensorPosicao.SensorPosicaoNaoEncontrado);
        Bus.RegisterHandler<ConfigurarSensorPosicaoPreciso, AvisosSensorPosicaoPreciso>(async (m, ct) =>
            m.Configuracao is { } c && await ConfigurarSensor(m.IdentidadeComponente, true, new ConfiguracaoSensorPosicaoPrecisoAlterada(m.IdentidadeComponente, c), ct, dados =>
                (dados.Tipo, dados.Frequencia, dados.Deslocamento, dados.Altura, dados.FilterF, dados.FilterK, dados.VelocidadeMinima) =
                    (c.Tipo, c.Frequencia, [c.Deslocamento.X.Value, c.Deslocamento.Y.Value], c.Altura.Value, c.FilterF, c.FilterK, c.VelocidadeMinima))
                ? AvisosSensorPosicaoPreciso.Sucesso
                : AvisosSensorPosicaoPreciso.SensorPosicaoPrecisoNaoEncontrado);

        Registrar<ObterTodosComponentesConectados, Result<Componente[], AvisosComponente>>(m =>
        {
            int[] componentes;
            lock (Dados)
            {
                componentes = m.Tipo == FabricaIdentidadeTipoComponente.EntradaAnalogica
                    ? redeConectada ? [.. Dados.EntradasAnalogicas.Select(e => e.Componente)] : []
                    : m.Tipo == FabricaIdentidadeTipoComponente.SensorPosicao ? [.. BuscarSensoresPosicao(false).Select(s => s.Componente)]
                    : m.Tipo == FabricaIdentidadeTipoComponente.SensorPosicaoPreciso ? [.. BuscarSensoresPosicao(true).Select(s => s.Componente)]
                    : [];
            }
            return componentes.Length > 0
                ? componentes.Select(c => new Componente(new IdentidadeComponente(c))).ToArray()
                : AvisosComponente.NenhumComponenteConectado;
        });
        Registrar<ConectarRedeEletronica, AvisosSessaoDoDispositivo>(m =>
        {
            if (m.Conectar && string.IsNullOrWhiteSpace(m.Porta))
            {
                return AvisosSessaoDoDispositivo.FalhaNaConexao;
            }
            lock (Dados)
            {
                redeConectada = m.Conectar;
                var status = redeConectada ? StatusEntradaAnalogica.Conectada : StatusEntradaAnalogica.Desconectada;
                var entradas = Dados.EntradasAnalogicas.Select(e => new StatusEntradaAnalogicaAlterado(new IdentidadeComponente(e.Componente), status)).ToArray();
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await Task.Delay(AtrasoStatusEntradas).ConfigureAwait(false);
                        foreach (var evento in entradas)
                        {
                            await Bus.Publish(evento).ConfigureAwait(false);
                        }
                    }
                    catch (Exception e)
                    {
                        // No one awaits the device's reports: show what failed instead of losing it.
                        Console.Error.WriteLine(e);
                    }
                });
            }
            return AvisosSessaoDoDispositivo.Sucesso;
        });
        Registrar<ObterEntradaAnalogica, Result<EntradaAnalogica, AvisosEntradaAnalogica>>(m =>
        {
            lock (Dados)
            {
                return BuscarEntradaAnalogica(m.IdentidadeComponente) is { } dados
                    ? new EntradaAnalogica
                    {
                        Identidade = new IdentidadeComponente(dados.Componente),
                        Configuracao = dados.Configuracao,
                        Status = redeConectada ? StatusEntradaAnalogica.Conectada : StatusEntradaAnalogica.Desconectada,
                    }
                    : AvisosEntradaAnalogica.EntradaAnalogicaNaoEncontrada;
            }
        });
        Registrar<ConfigurarEntradaAnalogica, AvisosEntradaAnalogica>(m =>
        {
            lock (Dados)
            {
                if (BuscarEntradaAnalogica(m.IdentidadeEntradaAnalogica) is not { } dados)
                {
                    return AvisosEntradaAnalogica.EntradaAnalogicaNaoEncontrada;
                }
                dados.Configuracao = m.ConfiguracaoEntradaAnalogica;
                Gravar();
                return AvisosEntradaAnalogica.Sucesso;
            }
        });

        Registrar<AlterarSensorPosicaoSerial, AvisosComponenteSimulado>(m => AlterarSensorSerial(m.Ligar, false, m.Porta, m.Baudrate, m.Tipo));
        Registrar<AlterarSensorPosicaoPrecisoSerial, AvisosComponenteSimulado>(m => AlterarSensorSerial(m.Ligar, true, m.Porta, m.Baudrate, m.Tipo));
        Registrar<AlterarSensorPosicaoArquivo, AvisosComponenteSimulado>(m => AlterarSensorArquivo(m, false));
        Registrar<AlterarSensorPosicaoPrecisoArquivo, AvisosComponenteSimulado>(m => AlterarSensorArquivo(m, true));
        Registrar<AlterarSensorPosicaoFligthGear, AvisosComponenteSimulado>(m =>
            AlterarSensorSimulado(ModuloSensorSimulado.FlightGear, false, m.Ligar, s => s.Servidor = m.ServerIp));
        Registrar<AlterarSensorPosicaoPrecisoFligthGear, AvisosComponenteSimulado>(m =>
            AlterarSensorSimulado(ModuloSensorSimulado.FlightGear, true, m.Ligar, s => s.Servidor = m.ServerIp));
        Registrar<AlterarSensorPosicaoAnalogico, AvisosComponenteSimulado>(m => AlterarSensorAnalogico(m, false));
        Registrar<AlterarSensorPosicaoPrecisoAnalogico, AvisosComponenteSimulado>(m => AlterarSensorAnalogico(m, true));
    }

    private IEnumerable<SensorPosicaoDados> BuscarSensoresPosicao(bool preciso)
    {
        lock (Dados)
        {
            return [.. Dados.SensoresPosicao.Where(s => s.Preciso == preciso)];
        }
    }

    private SensorPosicaoDados BuscarSensorPosicao(IdentidadeComponente identidade, bool preciso) =>
        identidade is null ? null : BuscarSensoresPosicao(preciso).FirstOrDefault(s => s.Componente == identidade.Valor);

    /// <summary>Applies a configuration to a sensor of the store, saves, and publishes <paramref name="alterada"/>; false when there is no such sensor.</summary>
    private async Task<bool> ConfigurarSensor<TEvento>(IdentidadeComponente identidade, bool preciso, TEvento alterada, CancellationToken ct, Action<SensorPosicaoDados> aplicar)
    {
        lock (Dados)
        {
            if (BuscarSensorPosicao(identidade, preciso) is not { } dados)
            {
                return false;
            }
            aplicar(dados);
            Gravar();
        }
        await Bus.Publish(alterada, ct).ConfigureAwait(false);
        return true;
    }

    private EntradaAnalogicaDados BuscarEntradaAnalogica(IdentidadeComponente identidade)
    {
        lock (Dados)
        {
            return identidade is null ? null : Dados.EntradasAnalogicas.FirstOrDefault(e => e.Componente == identidade.Valor);
        }
    }

    private static PositionUtm2D DeslocamentoSensor(SensorPosicaoDados dados) =>
        dados.Deslocamento is [var x, var y, ..] ? new PositionUtm2D(new Metre(x), new Metre(y)) : PositionUtm2D.Zero;

    private static SensorPosicao ParaSensorPosicao(SensorPosicaoDados dados) => new()
    {
        Identidade = new IdentidadeComponente(dados.Componente),
        Configuracao = new ConfiguracaoSensorPosicao(dados.Tipo, dados.Frequencia, DeslocamentoSensor(dados), dados.FilterF, dados.FilterK, dados.VelocidadeMinima),
    };

    private static SensorPosicaoPreciso ParaSensorPosicaoPreciso(SensorPosicaoDados dados) => new()
    {
        Identidade = new IdentidadeComponente(dados.Componente),
        Configuracao = new ConfiguracaoSensorPosicaoPreciso(
            dados.Tipo, dados.Frequencia, DeslocamentoSensor(dados), new Metre(dados.Altura), dados.FilterF, dados.FilterK, dados.VelocidadeMinima),
    };

    private AvisosComponenteSimulado AlterarSensorSerial(bool ligar, bool preciso, string porta, uint baudrate, TipoSensorPosicao tipo)
    {
        if (ligar && (string.IsNullOrWhiteSpace(porta) || baudrate == 0))
        {
            return AvisosComponenteSimulado.PortaInvalida;
        }
        return AlterarSensorSimulado(ModuloSensorSimulado.Serial, preciso, ligar, s => (s.Porta, s.Baudrate, s.Tipo) = (porta, baudrate, tipo));
    }

    private AvisosComponenteSimulado AlterarSensorArquivo(AlteracaoSensorPosicaoArquivo m, bool preciso) =>
        AlterarSensorSimulado(ModuloSensorSimulado.Arquivo, preciso, m.Ligar, s => (s.Arquivo, s.Intervalo) = (m.Arquivo, m.Intervalo));

    private AvisosComponenteSimulado AlterarSensorAnalogico(AlteracaoSensorPosicaoAnalogico m, bool preciso)
    {
        if (m.DefineEntradas)
        {
            if (!redeConectada)
            {
                return AvisosComponenteSimulado.RedeDesconectada;
            }
            if (BuscarEntradaAnalogica(m.EntradaEixoX) is null || BuscarEntradaAnalogica(m.EntradaEixoY) is null)
            {
                return AvisosComponenteSimulado.EntradaAnalogicaNaoEncontrada;
            }
        }
        return AlterarSensorSimulado(ModuloSensorSimulado.Analogico, preciso, !m.Desligar, s =>
        {
            if (m.PosicaoInicial is { } posicao)
            {
                s.Posicao = [posicao.Latitude.Value, posicao.Longitude.Value];
            }
            if (m.VelocidadeLinear is { } linear)
            {
                s.VelocidadeLinear = linear.Value;
            }
            if (m.VelocidadeAngular is { } angular)
            {
                s.VelocidadeAngular = angular.Value;
            }
            if (m.DefineEntradas)
            {
                (s.EntradaEixoX, s.EntradaEixoY) = (m.EntradaEixoX.Valor, m.EntradaEixoY.Valor);
            }
        });
    }

    /// <summary>Switches a simulated sensor on (creating or updating its record) or off (removing it), and saves.</summary>
    private AvisosComponenteSimulado AlterarSensorSimulado(ModuloSensorSimulado modulo, bool preciso, bool ligar, Action<SensorSimuladoDados> configurar)
    {
        lock (Dados)
        {
            var sensor = Dados.SensoresSimulados.FirstOrDefault(s => s.Modulo == modulo && s.Preciso == preciso);
            if (!ligar)
            {
                Dados.SensoresSimulados.Remove(sensor);
            }
            else
            {
                if (sensor is null)
                {
                    Dados.SensoresSimulados.Add(sensor = new SensorSimuladoDados { Modulo = modulo, Preciso = preciso });
                }
                configurar(sensor);
            }
            Gravar();
            return AvisosComponenteSimulado.Sucesso;
        }
    }
}
