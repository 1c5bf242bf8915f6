namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Legendas;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solribex;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Legends;
using Solribex.Validation;

/// <summary>
/// Obtém a legenda do escorregamento abs que faz a sensibilidade dos isolihnas absolutos.
/// </summary>
public class LegendaAbsCustomStrategy : LegendWithPaint, Legend
{
    private readonly bool fill;
    private float iniData, endData;
    private Color iniColor, endColor;
    private int levels;
    private float paintSize;
    /// <summary>
    /// When set, GetPaint returns this paint for every value and GetFill reads its Fill. The
    /// per-level colours then reach callers only through GetColor and GetRanges.
    /// </summary>
    private Paint? paint;
    private Collection<Legenda> legendas = new();
    private List<ColorRange> ranges = new();

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="LegendaAbsCustomStrategy" />.
    /// </summary>
    /// <param name="iniColor">Color of ini.</param>
    /// <param name="endColor">The end color.</param>
    /// <param name="initialValue">The initial value.</param>
    /// <param name="endValue">The end value.</param>
    /// <param name="paintSize">Size of the paint.</param>
    /// <param name="levels">The levels.</param>
    /// <param name="fill">Se deve preencher o paint.</param>
    public LegendaAbsCustomStrategy(Color iniColor, Color endColor, float initialValue, float endValue, float paintSize, int levels, bool fill)
    {
        // The range must be strictly ascending. Equal bounds are rejected, which also keeps the
        // per-level data step above zero.
        Verify.Operation(initialValue < endValue, "Initial value should be greater than the end value");

        this.iniColor = iniColor;
        this.endColor = endColor;
        this.iniData = initialValue;
        this.endData = endValue;
        this.paintSize = paintSize;
        this.levels = levels;
        this.fill = fill;

        this.CreateDataAscendingColorLegend();
    }

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="LegendaAbsCustomStrategy" />.
    /// </summary>
    /// <param name="iniColor">Color.</param>
    /// <param name="endColor">The end color.</param>
    /// <param name="initialValue">The initial value.</param>
    /// <param name="endValue">The end value.</param>
    /// <param name="paintSize">Size of the paint.</param>
    /// <param name="levels">The levels.</param>
    /// <param name="paint">The paint.</param>
    public LegendaAbsCustomStrategy(Color iniColor, Color endColor, float initialValue, float endValue, float paintSize, int levels, Paint paint)
    {
        Verify.Operation(initialValue < endValue, "Initial value should be greater than the end value");

        this.iniColor = iniColor;
        this.endColor = endColor;
        this.iniData = initialValue;
        this.endData = endValue;
        this.paintSize = paintSize;
        this.levels = levels;
        this.paint = paint;

        this.CreateDataAscendingColorLegend();
    }

    /// <summary>
    /// Obtém Colocação Inicial da Cor.
    /// </summary>
    /// <returns>Retorna a Cor da Legenda.</returns>
    public Color GetInitialColor() => this.iniColor;

    /// <summary>
    /// Obtém Colocação Final da Cor.
    /// </summary>
    /// <returns>Retorna a Cor da Legenda.</returns>
    public Color GetEndColor() => this.endColor;

    /// <summary>
    /// Obtém a quantidade de cores na legenda.
    /// </summary>
    /// <returns>Retorna a quantidade de cores da legenda.</returns>
    public int GetLevels() => this.levels;

    /// <summary>
    /// Obtém o dado inicial para calculo de similaridade de cor.
    /// </summary>
    /// <returns>Retorna o dado inicial da legenda.</returns>
    public float GetInitialData() => this.iniData;

    /// <summary>
    /// Obtém o dado final para calculo de similaridade de cor.
    /// </summary>
    /// <returns>Retorna o dado final da legenda.</returns>
    public float GetEndData() => this.endData;

    /// <summary>
    /// Obtém o tamanho do pincel utilizado para a renderização.
    /// </summary>
    /// <returns>O tamanho do pincel utilizado para a renderização.</returns>
    public float GetPaintSize() => this.paintSize;

    /// <summary>
    /// Obtém se é para preencher a Legenda.
    /// </summary>
    /// <returns>Se é para preencher a Legenda.</returns>
    public bool GetFill() => this.paint.HasValue ? this.paint.Value.Fill : this.fill;

    /// <summary>
    /// Obtém Colocação da Cor.
    /// </summary>
    /// <param name="value">O valor.</param>
    /// <returns>Retorna a Cor da Legenda.</returns>
    public Color GetColor(float value)
    {
        // Only the magnitude is compared, so -7 and 7 get the same colour. Only MaxValue is
        // checked, so values below the initial data fall into the first band, and anything past
        // the checked bands gets the last entry.
        value = Math.Abs(value);
        for (int i = 0; i < this.levels - 1; i++)
        {
            if (value < this.legendas[i].MaxValue)

            {
                return this.legendas[i].Color;
            }
        }

        return this.legendas.Last().Color;
    }

    /// <summary>
    /// Obtém o pincel utilizado para a renderização.
    /// </summary>
    /// <param name="value">O valor.</param>
    /// <returns>O pincel utilizado para a renderização.</returns>
    public Paint GetPaint(float value)
    {
        value = Math.Abs(value);
        // A fixed paint overrides the level colours entirely.
        if (this.paint.HasValue)
        {
            return this.paint.Value;
        }

        for (int i = 0; i < this.levels - 1; i++)
        {
            if (value < this.legendas[i].MaxValue)
            {
                return new Paint(this.paintSize, this.legendas[i].Color, this.fill);
            }
        }

        return new Paint(this.paintSize, this.legendas.Last().Color, this.fill);
    }

    /// <summary>
    /// Obtém os ranges da legenda.
    /// </summary>
    /// <returns>Retorna os ranges.</returns>
    public IEnumerable<ColorRange> GetRanges()
    {
        return this.ranges.ToEnumerable();
    }

    /// <summary>
    /// GetColor applies Abs again, and repeating it does not change the result.
    /// </summary>
    Color Legend.GetColor(float value) => this.GetColor(Math.Abs(value));

    Paint LegendWithPaint.GetPaint(float value) => this.GetPaint(Math.Abs(value));

    private void CreateDataAscendingColorLegend()
    {
        // With no level count given, use one level per unit of the widest channel difference. For
        // example, (0,0,0) to (255,128,0) gives 255 levels.
        if (this.levels <= 0)
        {
            this.levels = Math.Max(Math.Max(Math.Abs(this.endColor.Red - this.iniColor.Red), Math.Abs(this.endColor.Green - this.iniColor.Green)), Math.Abs(this.endColor.Blue - this.iniColor.Blue));
        }

        float data = this.iniData;
        // Example: red 0 to 100 and data 0 to 20 with 4 levels gives steps of 25 red and 5 data.
        // The bands are [0,5) red 0, [5,10) red 25, [10,15) red 50, then 15 upward with the end
        // colour.
        float redOffset = (float)(this.endColor.Red - this.iniColor.Red) / this.levels;
        float greenOffset = (float)(this.endColor.Green - this.iniColor.Green) / this.levels;
        float blueOffset = (float)(this.endColor.Blue - this.iniColor.Blue) / this.levels;
        float dataOffset = (this.endData - this.iniData) / this.levels;
        float levelRed = this.iniColor.Red, levelGreen = this.iniColor.Green, levelBlue = this.iniColor.Blue;

        // The first entry always uses the start colour. Its range starts at float.MinValue so that
        // values below the initial data are covered.
        this.legendas.Add(new Legenda(this.iniColor, data, data + dataOffset));
        this.ranges.Add(new ColorRange(this.iniColor, new Paint(this.paintSize, this.iniColor, this.fill), float.MinValue, data + dataOffset));

        // Only levels minus two intermediate bands are made, so with the first and last entries
        // there are exactly levels entries when levels is at least 2. With 1 there are still two
        // entries, and GetColor then always returns the end colour.
        for (int i = 1; i < this.levels - 1; i++)
        {
            levelRed += redOffset;
            levelGreen += greenOffset;
            levelBlue += blueOffset;
            data += dataOffset;

            // Casting truncates the accumulated float channels toward zero.
            var levelColor = new Color((int)levelRed, (int)levelGreen, (int)levelBlue);
            this.legendas.Add(new Legenda(levelColor, data, data + dataOffset));
            this.ranges.Add(new ColorRange(levelColor, new Paint(this.paintSize, levelColor, this.fill), data, data + dataOffset));
        }

        data += dataOffset;
        // The last band is open-ended and uses the end colour exactly, not the accumulated offset.
        this.legendas.Add(new Legenda(this.endColor, data, int.MaxValue));
        this.ranges.Add(new ColorRange(this.endColor, new Paint(this.paintSize, this.endColor, this.fill), data, float.MaxValue));
    }
}
