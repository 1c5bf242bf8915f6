/*
 * Maps a numeric value to a legend color using bands mirrored around zero. BuildRanges sorts the
 * thresholds from largest to smallest and turns each one into a positive band and a negative band,
 * keyed in a SortedList. InitializeColorRanges then copies those bands, in sorted order, into the
 * list that GetRanges returns. GetColor scans the bands in the same order and falls back to the
 * default color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Legendas
{
    public class LegendaCustomColorCustomValuesStrategy : LegendWithPaint
    {
        /// <summary>
        /// Keys are (min, max) pairs ordered by RangeComparer, so iteration runs by ascending min,
        /// then max.
        /// </summary>
        private readonly SortedList<(float, float), Color> colorRanges;
        private Color colorDefault;
        private List<ColorRange> ranges = new();

        /// <summary>
        /// Estratégia que permite definir faixas de valor específicas e cores, diferente dos automáticos
        /// </summary>
        public LegendaCustomColorCustomValuesStrategy(Color colorDefault, IEnumerable<(float value, Color color)> values)
        {
            colorRanges = new SortedList<(float, float), Color>(new RangeComparer());
            this.colorDefault = colorDefault;
            BuildRanges(values);
            InitializeColorRanges();
        }

        public Color GetColor(float value)
        {
            // Endpoints are inclusive and shared between neighbouring bands, so the first band in
            // sorted order wins. With thresholds 10 red and 5 green, 10 falls in (5, 10) green,
            // -10 falls in (MinValue, -10) red, and 2 matches nothing and gets the default.
            foreach (KeyValuePair<(float min, float max), Color> range in
                     colorRanges)
            {
                if (value >= range.Key.min && value <= range.Key.max)
                {
                    return range.Value;
                }
            }

            return colorDefault;
        }
        

        public Paint GetPaint(float value)
        {
            return new Paint(0f, GetColor(value), isSolid: true);
        }

        public IEnumerable<ColorRange> GetRanges()
        {
            return ranges;
        }

        private void BuildRanges(IEnumerable<(float value, Color color)> values)
        {
            // Descending order lets each later threshold take the band between itself and the
            // previous, larger one.
            var items = values.OrderByDescending(p => p.value).ToList();

            if (items.Count == 0)
            {
                // With no thresholds, one band covering every float carries the default color, and
                // colorRanges stays empty.
                ranges.Add(new ColorRange(colorDefault, new Paint(0, colorDefault, true), float.MinValue, float.MaxValue));
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var value = item.value;
                    var color = item.color;
                    if (i == 0)
                    {
                        AddToColorRanges((float.MinValue, -value), color);
                        AddToColorRanges((value, float.MaxValue), color);
                    }
                    else
                    {
                         var previousValue = items[i - 1].value;
                        AddToColorRanges((-previousValue, -value), color);
                        AddToColorRanges((value, previousValue), color);
                    }
                }
            }
        }
        private void AddToColorRanges((float, float) range, Color color)
        {
            // A key the comparer finds equal to an existing one is skipped, so the first color
            // given for it is kept.
            colorRanges.TryAdd(range, color);
        }

        private void InitializeColorRanges()
        {
            foreach (var range in colorRanges)
            {
                ranges.Add(new ColorRange(range.Value, new Paint(0f, range.Value, true), range.Key.Item1,
                    range.Key.Item2));
            }
        }
    }

    public class RangeComparer : IComparer<(float min, float max)>
    {
        public int Compare((float, float) x, (float, float) y)
        {
            // Both ends within 0.0001 count as the same band.
            if (Math.Abs(x.Item1 - y.Item1) < 0.0001f && Math.Abs(x.Item2 - y.Item2) < 0.0001f)
                return 0;
            if (x.Item1 < y.Item1 || Math.Abs(x.Item1 - y.Item1) < 0.0001f && x.Item2 < y.Item2)
                return -1;
            return 1;
        }
    }
}
