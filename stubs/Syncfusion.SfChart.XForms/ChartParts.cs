// Stand-in for Syncfusion SfChart: legend, axes and colour model of a chart, held as set.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartLegend
    {
    }

    public abstract class ChartAxis
    {
    }

    public class CategoryAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
    }

    public enum ChartColorPalette
    {
        Custom
    }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.Custom;

        public IList<Color> CustomBrushes { get; set; } = new List<Color>();
    }
}
