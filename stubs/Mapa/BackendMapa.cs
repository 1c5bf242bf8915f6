// Stand-in for the Solribex platform: replaces the map renderer behind the bus. It keeps the registered map
// controls (Mapa3DLight) and writes into them what each message asks.
using Solribex.Mapa.Mensagens.LayersImutaveis;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mapa.Mensagens.Veiculos;

namespace Solribex.Plataforma;

public sealed partial class Backend
{
    private readonly Dictionary<IdentidadeMapa, Mapa3DLight> mapas = [];
    private int ultimoMapa;

    partial void RegistrarMapa()
    {
        Registrar<CadastrarMapa, IdentidadeMapa>(m =>
        {
            if (m.Mapa is not Mapa3DLight mapa)
            {
                return null;
            }
            lock (mapas)
            {
                if (mapa.Identidade is null)
                {
                    mapa.Registrar(new IdentidadeMapa(++ultimoMapa));
                    mapas[mapa.Identidade] = mapa;
                }
                return mapa.Identidade;
            }
        });
        Registrar<DescadastrarMapa, AvisosMapa>(m =>
        {
            lock (mapas)
            {
                if (m.IdentidadeMapa is null || !mapas.Remove(m.IdentidadeMapa, out var mapa))
                {
                    return AvisosMapa.MapaNaoEncontrado;
                }
                mapa.Descadastrar();
                return AvisosMapa.OperacaoRealizadaComSucesso;
            }
        });
        Registrar<AlterarVisibilidadeGrid, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.AlterarVisibilidadeGrid(m.Grade, m.Eixos)));
        Registrar<LigarPerspectiva, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.LigarPerspectiva(m.Ligar)));
        Registrar<LigarVistaAerea, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.LigarVistaAerea(new VistaAerea(m.MinX, m.MinY, m.MaxX, m.MaxY))));
        Registrar<AlterarZoom, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.AlterarZoom(m.Aproximar)));
        Registrar<RedesenharMapa, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.Redesenhar()));
        Registrar<SelecionarVeiculo, AvisosMapa>(m => NoMapa(m.IdentidadeMapaVeiculo?.IdentidadeMapa, mapa => mapa.SelecionarVeiculo(m.IdentidadeMapaVeiculo.Valor)));
        Registrar<CadastrarLayerImutavel, IdentidadeMapaLayerImutavel>(m =>
        {
            var mapa = BuscarMapa(m.IdentidadeMapa);
            return mapa?.CadastrarLayer(m.Tipo);
        });
        Registrar<CadastrarPoligonoImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer, layer => layer.CadastrarPoligono(m.Poligono, m.Valor)));
        Registrar<AlterarLegendaImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer, layer => layer.AlterarLegenda(m.Legenda)));
        Registrar<AlterarDistanciaDeVizualizacaoLayerImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer, layer => layer.AlterarDistanciaDeVisualizacao(m.Distancia)));
    }

    private Mapa3DLight BuscarMapa(IdentidadeMapa identidade)
    {
        lock (mapas)
        {
            return identidade is not null && mapas.TryGetValue(identidade, out var mapa) ? mapa : null;
        }
    }

    private AvisosMapa NoMapa(IdentidadeMapa identidade, Action<Mapa3DLight> alterar)
    {
        var mapa = BuscarMapa(identidade);
        if (mapa is null)
        {
            return AvisosMapa.MapaNaoEncontrado;
        }
        alterar(mapa);
        return AvisosMapa.OperacaoRealizadaComSucesso;
    }

    private AvisosMapa NoLayer(IdentidadeMapaLayerImutavel identidade, Action<LayerMapa> alterar)
    {
        var layer = BuscarMapa(identidade?.IdentidadeMapa)?.Layer(identidade);
        if (layer is null)
        {
            return identidade is null || BuscarMapa(identidade.IdentidadeMapa) is null ? AvisosMapa.MapaNaoEncontrado : AvisosMapa.LayerNaoEncontrado;
        }
        alterar(layer);
        return AvisosMapa.OperacaoRealizadaComSucesso;
    }
}
