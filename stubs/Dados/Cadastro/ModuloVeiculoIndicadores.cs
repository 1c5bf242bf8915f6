// Stand-in for the Solribex platform: replaces the vehicle's indicators (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores).
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;

/// <summary>The vehicle's indicators (areas m², distances m, times s, speeds km/h); null when not recorded.</summary>
public sealed class IndicadoresVeiculo : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public float? AreaContorno { get => field; set => Definir(ref field, value); }

    public float? AreaSemAplicar { get => field; set => Definir(ref field, value); }

    public float? AreaSobreaplicada { get => field; set => Definir(ref field, value); }

    public float? AreaTrabalhada { get => field; set => Definir(ref field, value); }

    public float? AreaTrabalhadaNoContorno { get => field; set => Definir(ref field, value); }

    public float? DistanciaAplicada { get => field; set => Definir(ref field, value); }

    public float? DistanciaPercorrida { get => field; set => Definir(ref field, value); }

    public float? PerimetroContorno { get => field; set => Definir(ref field, value); }

    public float? TempoParado { get => field; set => Definir(ref field, value); }

    public float? TempoTrabalhando { get => field; set => Definir(ref field, value); }

    public float? TempoTranslado { get => field; set => Definir(ref field, value); }

    public float? VelocidadeMaxima { get => field; set => Definir(ref field, value); }

    public float? VelocidadeMedia { get => field; set => Definir(ref field, value); }

    /// <summary>
    /// Takes each indicator of <paramref name="valores"/> whose name is one of these properties; with
    /// <paramref name="limparAusentes"/>, the indicators not in the list become null.
    /// </summary>
    public void SubstituirValores(IEnumerable<ValorIndicador> valores, bool limparAusentes)
    {
        var porNome = valores.ToDictionary(v => v.Nome, v => (float?)v.Valor, StringComparer.OrdinalIgnoreCase);
        foreach (var propriedade in typeof(IndicadoresVeiculo).GetProperties())
        {
            if (porNome.TryGetValue(propriedade.Name, out var valor))
            {
                propriedade.SetValue(this, valor);
            }
            else if (limparAusentes)
            {
                propriedade.SetValue(this, null);
            }
        }
    }

    private void Definir(ref float? campo, float? valor, [CallerMemberName] string propriedade = null)
    {
        if (campo == valor)
        {
            return;
        }
        campo = valor;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
    }
}
