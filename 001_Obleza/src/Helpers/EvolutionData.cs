/*
 * Holds chart points alongside a collection of colors, both as observable range collections.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.Helpers
{
    public class EvolutionData
    {
        public ObservableRangeCollection<ChartDataPoint> ChartPoints { get; set; }

        public ObservableRangeCollection<Color> BalanceColors { get; set; }

    }
}
