// Stand-in for the Solribex platform: replaces the map renderer's vehicle messages (Solribex.Mapa.Mensagens.Veiculos).
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mapa.Mensagens.Veiculos.Dados;

namespace Solribex.Mapa.Mensagens.Veiculos;

/// <summary>Selects the vehicle the camera follows.</summary>
public sealed record SelecionarVeiculo(IdentidadeMapaVeiculo IdentidadeMapaVeiculo) : IMensagem<AvisosMapa>;
