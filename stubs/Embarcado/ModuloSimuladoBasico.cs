// Stand-in for the Solribex platform: replaces the simulated position sensors' messages (serial, file,
// FlightGear, analog) (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;

/// <summary>Switches the position sensor read from a serial port on or off.</summary>
public sealed record AlterarSensorPosicaoSerial(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string Porta, uint Baudrate, bool UsarConfiguracao, TipoSensorPosicao Tipo)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Switches the precise position sensor read from a serial port on or off.</summary>
public sealed record AlterarSensorPosicaoPrecisoSerial(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string Porta, uint Baudrate, bool UsarConfiguracao, TipoSensorPosicao Tipo)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Plays a position file into a sensor every <see cref="Intervalo"/> ms, or switches it off.</summary>
public abstract class AlteracaoSensorPosicaoArquivo : IMensagem<AvisosComponenteSimulado>
{
    private protected AlteracaoSensorPosicaoArquivo(bool ligar, int intervalo, string arquivo)
    {
        Ligar = ligar;
        Intervalo = intervalo;
        Arquivo = arquivo;
    }

    public bool Ligar { get; }

    public int Intervalo { get; }

    public string Arquivo { get; }
}

public sealed class AlterarSensorPosicaoArquivo : AlteracaoSensorPosicaoArquivo
{
    /// <param name="intervalo">ms; 0 switches the sensor off.</param>
    public AlterarSensorPosicaoArquivo(IdentidadeDispositivo identidadeDispositivo, int intervalo, string arquivo)
        : base(intervalo > 0, intervalo, arquivo)
    {
    }

    public AlterarSensorPosicaoArquivo(IdentidadeDispositivo identidadeDispositivo, bool ligar, string arquivo)
        : base(ligar, 0, arquivo)
    {
    }
}

public sealed class AlterarSensorPosicaoPrecisoArquivo : AlteracaoSensorPosicaoArquivo
{
    /// <param name="intervalo">ms; 0 switches the sensor off.</param>
    public AlterarSensorPosicaoPrecisoArquivo(IdentidadeDispositivo identidadeDispositivo, int intervalo, string arquivo)
        : base(intervalo > 0, intervalo, arquivo)
    {
    }

    public AlterarSensorPosicaoPrecisoArquivo(IdentidadeDispositivo identidadeDispositivo, bool ligar, string arquivo)
        : base(ligar, 0, arquivo)
    {
    }
}

/// <summary>Switches the position sensor fed by a FlightGear server on or off.</summary>
public sealed record AlterarSensorPosicaoFligthGear(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string ServerIp, bool LiberarPorta)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Switches the precise position sensor fed by a FlightGear server on or off.</summary>
public sealed class AlterarSensorPosicaoPrecisoFligthGear : IMensagem<AvisosComponenteSimulado>
{
    public AlterarSensorPosicaoPrecisoFligthGear(IdentidadeDispositivo identidadeDispositivo, bool ligar, string serverIp)
    {
        Ligar = ligar;
        ServerIp = serverIp;
    }

    public bool Ligar { get; }

    public string ServerIp { get; }
}

/// <summary>
/// A position sensor driven by two analog inputs: the device alone switches it off; a position, the speeds
/// or the inputs (Y, X) configure it and switch it on.
/// </summary>
public abstract class AlteracaoSensorPosicaoAnalogico : IMensagem<AvisosComponenteSimulado>
{
    private protected AlteracaoSensorPosicaoAnalogico(
        Position2D? posicaoInicial = null,
        KilometrePerHour? velocidadeLinear = null,
        ArcDegreePerSecond? velocidadeAngular = null,
        IdentidadeComponente entradaEixoY = null,
        IdentidadeComponente entradaEixoX = null,
        bool defineEntradas = false)
    {
        PosicaoInicial = posicaoInicial;
        VelocidadeLinear = velocidadeLinear;
        VelocidadeAngular = velocidadeAngular;
        EntradaEixoY = entradaEixoY;
        EntradaEixoX = entradaEixoX;
        DefineEntradas = defineEntradas;
    }

    public Position2D? PosicaoInicial { get; }

    public KilometrePerHour? VelocidadeLinear { get; }

    public ArcDegreePerSecond? VelocidadeAngular { get; }

    public IdentidadeComponente EntradaEixoY { get; }

    public IdentidadeComponente EntradaEixoX { get; }

    internal bool DefineEntradas { get; }

    internal bool Desligar => PosicaoInicial is null && VelocidadeLinear is null && VelocidadeAngular is null && !DefineEntradas;
}

public sealed class AlterarSensorPosicaoAnalogico : AlteracaoSensorPosicaoAnalogico
{
    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, Position2D posicaoInicial)
        : base(posicaoInicial: posicaoInicial)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, KilometrePerHour velocidadeLinear, ArcDegreePerSecond velocidadeAngular)
        : base(velocidadeLinear: velocidadeLinear, velocidadeAngular: velocidadeAngular)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, IdentidadeComponente entradaEixoY, IdentidadeComponente entradaEixoX)
        : base(entradaEixoY: entradaEixoY, entradaEixoX: entradaEixoX, defineEntradas: true)
    {
    }
}

public sealed class AlterarSensorPosicaoPrecisoAnalogico : AlteracaoSensorPosicaoAnalogico
{
    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, Position2D posicaoInicial)
        : base(posicaoInicial: posicaoInicial)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, KilometrePerHour velocidadeLinear, ArcDegreePerSecond velocidadeAngular)
        : base(velocidadeLinear: velocidadeLinear, velocidadeAngular: velocidadeAngular)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, IdentidadeComponente entradaEixoY, IdentidadeComponente entradaEixoX)
        : base(entradaEixoY: entradaEixoY, entradaEixoX: entradaEixoX, defineEntradas: true)
    {
    }
}
