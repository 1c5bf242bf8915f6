// Stand-in for the Solribex platform: replaces the Veículo app's parameters (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos).
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;

/// <summary>The Veículo app's parameters on the device: the GPS serial port, baud rate and antenna, and the language.</summary>
public sealed class ParametrosAplicativoVeiculo
{
    public string Porta { get; set; }

    public uint? Baudrate { get; set; }

    public TipoSensorPosicao? TipoAntena { get; set; }

    public EnumIdioma? Idioma { get; set; }
}

public enum EnumIdioma
{
    Automatico = 0,
    PortugucesBrasil,
    EnglishUnitedStates,
    SpanishArgentina,
    ChineseChina,
    MalayMalaysia,
}
