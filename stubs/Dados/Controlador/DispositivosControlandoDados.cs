// Stand-in for the Solribex platform: replaces the device-controlling data
// (Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados).
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

public sealed record IdentidadeDispositivoControlando(IdentidadeDispositivo IdentidadeDispositivo, IdentidadeTipoControlador IdentidadeTipoControlador);

/// <summary>A controller type's set-up on the device: the implement's offset from the antenna and its sections.</summary>
public class DispositivoControlando(IdentidadeDispositivoControlando identidade, PositionUtm2D deslocamento, ConfiguracaoSecao[] secoes)
{
    public IdentidadeDispositivoControlando Identidade { get; } = identidade;

    public PositionUtm2D Deslocamento { get; set; } = deslocamento;

    public ConfiguracaoSecao[] Secoes { get; } = secoes;
}

/// <summary>A section of the implement; the stand-in keeps its width only.</summary>
public sealed class ConfiguracaoSecao
{
    public ConfiguracaoSecao(LocalControlador localControlador, Metre largura)
    {
        Largura = largura;
    }

    public Metre Largura { get; set; }
}
