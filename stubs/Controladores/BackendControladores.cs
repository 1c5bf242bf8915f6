// Stand-in for the Solribex platform: replaces the controller behind the bus. It answers the controller's status from the
// store and records each command it is given (with the imported geometry) in the store.
using System.Text.Json.Serialization;
using Solribex.Maquina.Controladores.Mensagens.ComandosControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Plataforma;

public sealed partial class Armazem
{
    /// <summary>The controller's status.</summary>
    public ControladorJson Controlador { get; set; }

    /// <summary>The commands the controller was given (written by the backend).</summary>
    public List<ComandoControladorJson> ComandosControlador { get; set; } = [];
}

public sealed class ControladorJson
{
    /// <summary>[latitude, longitude] in degrees.</summary>
    public double[] Posicao { get; set; }

    /// <summary>The guide lines' origin, [latitude, longitude] in degrees.</summary>
    public double[] PontoA { get; set; }

    /// <summary>By indicator name (<c>tempoTrabalhando</c>, <c>tempoParado</c>…; case ignored).</summary>
    public Dictionary<string, float> Indicadores { get; set; } = [];
}

/// <summary>A command given to the controller: its name, the direction, the job, and the imported geometry.</summary>
public sealed class ComandoControladorJson
{
    public string Comando { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string Direcao { get; set; }

    public int? Trabalho { get; set; }

    /// <summary>The imported border (one line) or lines, each a list of [latitude, longitude] in degrees.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public double[][][] Geometria { get; set; }
}

public sealed partial class Backend
{
    partial void RegistrarControladores()
    {
        Registrar<ObterStatusControlador, Result<StatusControlador, AvisosControlador>>(_ =>
        {
            lock (Dados)
            {
                var controlador = Dados.Controlador;
                if (controlador?.Posicao is not { Length: 2 } || controlador.PontoA is not { Length: 2 })
                {
                    return AvisosControlador.StatusNaoEncontrado;
                }
                return new StatusControlador(
                    PosicaoControlador(controlador.Posicao),
                    PosicaoControlador(controlador.PontoA),
                    [.. (controlador.Indicadores ?? new()).Select(indicador => new ValorIndicador(indicador.Key, indicador.Value))]);
            }
        });
        Registrar<RealinharLinhas, AvisosControlador>(m => RegistrarComandoControlador(nameof(RealinharLinhas), m.IdentidadeTrabalho, m.Direcao));
        Registrar<RealinharBordadura, AvisosControlador>(m => RegistrarComandoControlador(nameof(RealinharBordadura), m.IdentidadeTrabalho, m.Direcao));
        Registrar<Manobrar, AvisosControlador>(m => RegistrarComandoControlador(nameof(Manobrar), m.IdentidadeTrabalho, m.Direcao));
        Registrar<ImportarBordadura, AvisosControlador>(m =>
            RegistrarComandoControlador(nameof(ImportarBordadura), m.IdentidadeTrabalho, null, [CoordenadasControlador(m.Bordadura)]));
        Registrar<ImportarLinhas, AvisosControlador>(m =>
            RegistrarComandoControlador(nameof(ImportarLinhas), m.IdentidadeTrabalho, null, [.. m.Linhas.Select(linha => CoordenadasControlador(linha))]));
        Registrar<FinalizarControlador, AvisosControlador>(m => RegistrarComandoControlador(nameof(FinalizarControlador), m.IdentidadeTrabalho, null));
    }

    private AvisosControlador RegistrarComandoControlador(string comando, IdentidadeTrabalho trabalho, Direcao? direcao, double[][][] geometria = null)
    {
        lock (Dados)
        {
            Dados.ComandosControlador ??= [];
            Dados.ComandosControlador.Add(new ComandoControladorJson
            {
                Comando = comando,
                Direcao = direcao?.ToString(),
                Trabalho = trabalho?.Valor,
                Geometria = geometria,
            });
        }
        Gravar();
        return AvisosControlador.Nenhum;
    }

    private static Position2D PosicaoControlador(double[] latitudeLongitude)
        => new(new ArcDegree(latitudeLongitude[0]), new ArcDegree(latitudeLongitude[1]));

    private static double[][] CoordenadasControlador(IEnumerable<Position2D> pontos)
        => [.. pontos.Select(ponto => new[] { ponto.Latitude.Value, ponto.Longitude.Value })];
}
