// Stand-in for the Solribex platform: replaces the embedded devices' analog inputs
// (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados).
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;

namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.EntradasAnalogica.Dados;

/// <summary>An analog input's configuration; the stand-in keeps only whether one was written.</summary>
public sealed record ConfiguracaoEntradaAnalogica;

public enum StatusEntradaAnalogica
{
    Desconectada = 0,
    Conectada,
}

public sealed class EntradaAnalogica
{
    public IdentidadeComponente Identidade { get; set; }

    public ConfiguracaoEntradaAnalogica Configuracao { get; set; }

    public StatusEntradaAnalogica Status { get; set; }
}
