/*
 * Turns the three time indicators into percentage text with two decimals in invariant culture. A
 * missing indicator counts as zero.
 */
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
        // For example, translado 30, trabalhando 60 and parado 10 make a total of 100, giving
        // "30.00%", "60.00%" and "10.00%".
        var porcentagemTranslado = ((Indicadores.TempoTranslado ?? 0) * 100) / totalTime;
        var porcentagemTrabalhado = ((Indicadores.TempoTrabalhando ?? 0) * 100) / totalTime;
        var porcentagemParado = ((Indicadores.TempoParado ?? 0) * 100) / totalTime;
        EmTransladoPorcentagem = porcentagemTranslado.ToString("F2", CultureInfo.InvariantCulture) + "%";
        TrabalhadoPorcentagem = porcentagemTrabalhado.ToString("F2", CultureInfo.InvariantCulture) + "%";
        ParadoPorcentagem = porcentagemParado.ToString("F2", CultureInfo.InvariantCulture) + "%";
    }
}
