// Stand-in for the Solribex platform: replaces the map renderer's map messages (Solribex.Mapa.Mensagens.Mapas).
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Mapa.Mensagens.Mapas;

/// <summary>Registers a map control; answers its identity, or null.</summary>
public sealed record CadastrarMapa(IMapa3DLight Mapa) : IMensagem<IdentidadeMapa>;

public sealed record DescadastrarMapa(IdentidadeMapa IdentidadeMapa) : IMensagem<AvisosMapa>;

public sealed record AlterarVisibilidadeGrid(IdentidadeMapa IdentidadeMapa, bool Grade, bool Eixos) : IMensagem<AvisosMapa>;

public sealed record LigarPerspectiva(IdentidadeMapa IdentidadeMapa, bool Ligar) : IMensagem<AvisosMapa>;

/// <summary>Top view framing the box, in metres.</summary>
public sealed record LigarVistaAerea(IdentidadeMapa IdentidadeMapa, float MinX, float MinY, float MaxX, float MaxY) : IMensagem<AvisosMapa>;

public sealed record AlterarZoom(IdentidadeMapa IdentidadeMapa, bool Aproximar) : IMensagem<AvisosMapa>;

public sealed record RedesenharMapa(IdentidadeMapa IdentidadeMapa) : IMensagem<AvisosMapa>;
