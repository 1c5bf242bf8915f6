using System.Globalization;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public partial class ModeloApresentacaoRelatorioVeiculo
{
    /// <summary>
    /// Calcula as porcentagens de tempo em translado, trabalhando e parado a partir dos indicadores.
    /// </summary>
    private void GerarPorcentagem()
    {
        var totalTime = (Indicadores.TempoTranslado ?? 0) + (Indicadores.TempoTrabalhando ?? 0) + (Indicadores.TempoParado ?? 0);
        if (totalTime == 0)
            totalTime = 1; // sem tempo registrado: 0% em cada
        var emTransladoPorcentagem = ((Indicadores.TempoTranslado ?? 0) * 100) / totalTime;
        var trabalhadoPorcentagem = ((Indicadores.TempoTrabalhando ?? 0) * 100) / totalTime;
        var paradoPorcentagem = ((Indicadores.TempoParado ?? 0) * 100) / totalTime;
        EmTransladoPorcentagem = emTransladoPorcentagem.ToString("F2", CultureInfo.InvariantCulture) + "%";
        TrabalhadoPorcentagem = trabalhadoPorcentagem.ToString("F2", CultureInfo.InvariantCulture) + "%";
        ParadoPorcentagem = paradoPorcentagem.ToString("F2", CultureInfo.InvariantCulture) + "%";
    }
}
