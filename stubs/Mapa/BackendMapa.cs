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
        Registrar<AlterarVisibilidadeGrid, AvisosMapa>(m => NoMapa(m.IdentidadeMapa));
        Registrar<LigarPerspectiva, AvisosMapa>(m => NoMapa(m.IdentidadeMapa));
        Registrar<SelecionarVeiculo, AvisosMapa>(m => NoMapa(m.IdentidadeMapaVeiculo?.IdentidadeMapa));
        Registrar<LigarVistaAerea, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.LigarVistaAerea(new VistaAerea(m.MinX, m.MinY, m.MaxX, m.MaxY))));
        Registrar<AlterarZoom, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.AlterarZoom(m.Aproximar)));
        Registrar<RedesenharMapa, AvisosMapa>(m => NoMapa(m.IdentidadeMapa, mapa => mapa.Redesenhar()));
        Registrar<CadastrarLayerImutavel, IdentidadeMapaLayerImutavel>(m => BuscarMapa(m.IdentidadeMapa)?.CadastrarLayer());
        Registrar<CadastrarPoligonoImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer, layer => layer.CadastrarPoligono(m.Poligono, m.Valor)));
        Registrar<AlterarLegendaImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer, layer => layer.AlterarLegenda(m.Legenda)));
        Registrar<AlterarDistanciaDeVizualizacaoLayerImutavel, AvisosMapa>(m => NoLayer(m.IdentidadeLayer));
    }

    private Mapa3DLight BuscarMapa(IdentidadeMapa identidade)
    {
        lock (mapas)
        {
            return identidade is not null && mapas.TryGetValue(identidade, out var mapa) ? mapa : null;
        }
    }

    /// <summary>Applies <paramref name="alterar"/> to the map, if given; what the control does not keep only needs the map.</summary>
    private AvisosMapa NoMapa(IdentidadeMapa identidade, Action<Mapa3DLight> alterar = null)
    {
        var mapa = BuscarMapa(identidade);
        if (mapa is null)
        {
            return AvisosMapa.MapaNaoEncontrado;
        }
        alterar?.Invoke(mapa);
        return AvisosMapa.OperacaoRealizadaComSucesso;
    }

    private AvisosMapa NoLayer(IdentidadeMapaLayerImutavel identidade, Action<LayerMapa> alterar = null)
    {
        var mapa = BuscarMapa(identidade?.IdentidadeMapa);
        var layer = mapa?.Layer(identidade);
        if (layer is null)
        {
            return mapa is null ? AvisosMapa.MapaNaoEncontrado : AvisosMapa.LayerNaoEncontrado;
        }
        alterar?.Invoke(layer);
        return AvisosMapa.OperacaoRealizadaComSucesso;
    }
}
