// Stand-in for the Solribex platform: replaces the simulated position sensors' messages (serial, file,
// FlightGear, analog) (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;

/// <summary>Switches the position sensor read from a serial port on or off.</summary>
public sealed record AlterarSensorPosicaoSerial(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string Porta, uint Baudrate, bool UsarConfiguracao, TipoSensorPosicao Tipo)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Switches the precise position sensor read from a serial port on or off.</summary>
public sealed record AlterarSensorPosicaoPrecisoSerial(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string Porta, uint Baudrate, bool UsarConfiguracao, TipoSensorPosicao Tipo)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Plays a position file every <see cref="Intervalo"/> ms (0: off).</summary>
public sealed class AlterarSensorPosicaoArquivo : IMensagem<AvisosComponenteSimulado>
{
    public AlterarSensorPosicaoArquivo(IdentidadeDispositivo identidadeDispositivo, int intervalo, string arquivo)
    {
        IdentidadeDispositivo = identidadeDispositivo;
        Intervalo = intervalo;
        Ligar = intervalo > 0;
        Arquivo = arquivo;
    }

    public AlterarSensorPosicaoArquivo(IdentidadeDispositivo identidadeDispositivo, bool ligar, string arquivo)
    {
        IdentidadeDispositivo = identidadeDispositivo;
        Ligar = ligar;
        Arquivo = arquivo;
    }

    public IdentidadeDispositivo IdentidadeDispositivo { get; }

    public bool Ligar { get; }

    public int Intervalo { get; }

    public string Arquivo { get; }
}

/// <summary>Plays a position file into the precise sensor every <see cref="Intervalo"/> ms (0: off).</summary>
public sealed class AlterarSensorPosicaoPrecisoArquivo : IMensagem<AvisosComponenteSimulado>
{
    public AlterarSensorPosicaoPrecisoArquivo(IdentidadeDispositivo identidadeDispositivo, int intervalo, string arquivo)
    {
        IdentidadeDispositivo = identidadeDispositivo;
        Intervalo = intervalo;
        Ligar = intervalo > 0;
        Arquivo = arquivo;
    }

    public AlterarSensorPosicaoPrecisoArquivo(IdentidadeDispositivo identidadeDispositivo, bool ligar, string arquivo)
    {
        IdentidadeDispositivo = identidadeDispositivo;
        Ligar = ligar;
        Arquivo = arquivo;
    }

    public IdentidadeDispositivo IdentidadeDispositivo { get; }

    public bool Ligar { get; }

    public int Intervalo { get; }

    public string Arquivo { get; }
}

/// <summary>Switches the position sensor fed by a FlightGear server on or off.</summary>
public sealed record AlterarSensorPosicaoFligthGear(IdentidadeDispositivo IdentidadeDispositivo, bool Ligar, string ServerIp, bool LiberarPorta)
    : IMensagem<AvisosComponenteSimulado>;

/// <summary>Switches the precise position sensor fed by a FlightGear server on or off.</summary>
public sealed class AlterarSensorPosicaoPrecisoFligthGear(IdentidadeDispositivo identidadeDispositivo, bool ligar, string serverIp)
    : IMensagem<AvisosComponenteSimulado>
{
    public IdentidadeDispositivo IdentidadeDispositivo { get; } = identidadeDispositivo;

    public bool Ligar { get; } = ligar;

    public string ServerIp { get; } = serverIp;
}

/// <summary>
/// A position sensor driven by two analog inputs: the device alone switches it off; a position, the speeds
/// or the inputs (Y, X) configure it and switch it on.
/// </summary>
public abstract class AlteracaoSensorPosicaoAnalogico : IMensagem<AvisosComponenteSimulado>
{
    private protected AlteracaoSensorPosicaoAnalogico(
        IdentidadeDispositivo identidadeDispositivo,
        Position2D? posicaoInicial = null,
        KilometrePerHour? velocidadeLinear = null,
        ArcDegreePerSecond? velocidadeAngular = null,
        IdentidadeComponente entradaEixoY = null,
        IdentidadeComponente entradaEixoX = null,
        bool defineEntradas = false)
    {
        IdentidadeDispositivo = identidadeDispositivo;
        PosicaoInicial = posicaoInicial;
        VelocidadeLinear = velocidadeLinear;
        VelocidadeAngular = velocidadeAngular;
        EntradaEixoY = entradaEixoY;
        EntradaEixoX = entradaEixoX;
        DefineEntradas = defineEntradas;
    }

    public IdentidadeDispositivo IdentidadeDispositivo { get; }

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
        : base(identidadeDispositivo)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, Position2D posicaoInicial)
        : base(identidadeDispositivo, posicaoInicial: posicaoInicial)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, KilometrePerHour velocidadeLinear, ArcDegreePerSecond velocidadeAngular)
        : base(identidadeDispositivo, velocidadeLinear: velocidadeLinear, velocidadeAngular: velocidadeAngular)
    {
    }

    public AlterarSensorPosicaoAnalogico(IdentidadeDispositivo identidadeDispositivo, IdentidadeComponente entradaEixoY, IdentidadeComponente entradaEixoX)
        : base(identidadeDispositivo, entradaEixoY: entradaEixoY, entradaEixoX: entradaEixoX, defineEntradas: true)
    {
    }
}

public sealed class AlterarSensorPosicaoPrecisoAnalogico : AlteracaoSensorPosicaoAnalogico
{
    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo)
        : base(identidadeDispositivo)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, Position2D posicaoInicial)
        : base(identidadeDispositivo, posicaoInicial: posicaoInicial)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, KilometrePerHour velocidadeLinear, ArcDegreePerSecond velocidadeAngular)
        : base(identidadeDispositivo, velocidadeLinear: velocidadeLinear, velocidadeAngular: velocidadeAngular)
    {
    }

    public AlterarSensorPosicaoPrecisoAnalogico(IdentidadeDispositivo identidadeDispositivo, IdentidadeComponente entradaEixoY, IdentidadeComponente entradaEixoX)
        : base(identidadeDispositivo, entradaEixoY: entradaEixoY, entradaEixoX: entradaEixoX, defineEntradas: true)
    {
    }
}
