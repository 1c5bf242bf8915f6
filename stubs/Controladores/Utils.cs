// Stand-in for the Solribex platform: replaces the controllers' view helpers (Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils):
// an alarm's row in the alarm list, and a right-menu button.
using System.Globalization;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils;

/// <summary>An alarm as a row: its name, date (dd/MM/yyyy) and time (HH:mm:ss).</summary>
public sealed class AlarmData
{
    /// <param name="resumido">Whether the alarm comes from the summarised records; the row shows the same either way.</param>
    public AlarmData(IdentidadeAlarme identidadeAlarme, DateTime dataHora, bool resumido)
    {
        Name = identidadeAlarme.Nome;
        Date = dataHora.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        Time = dataHora.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public string Name { get; }

    public string Date { get; }

    public string Time { get; }
}

/// <summary>A button of the navigation screen's right menu (the view fills them; our screens only hold the list).</summary>
public sealed class BotaoDireitaInfo
{
}
