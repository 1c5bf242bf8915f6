// Stand-in for the Solribex platform: replaces the application configuration identity
// (Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados).
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;

/// <summary>One configuration (controller type) of an application; <see cref="Valor"/> is the type's number.</summary>
public sealed record IdentidadeConfiguracaoAplicativo(IdentidadeAplicativo IdentidadeAplicativo, ushort Valor);

/// <summary>The Veículo app's controller types (1 and 2 are Guia 2D and Guia 3D).</summary>
public enum TipoAplicativoVeiculo : ushort
{
    Nenhum = 0,
    Piloto = 3,
}
