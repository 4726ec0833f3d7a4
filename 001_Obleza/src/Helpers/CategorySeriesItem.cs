/*
 * Bundles chart data points with a collection of per-category transaction groups.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.Helpers
{
    public class CategorySeriesItem
    {

        public ObservableRangeCollection<ChartDataPoint> DataPoints { get; set; }
        public ObservableRangeCollection<CategoryTransactionsItem> TransactionGroups { get; set; }
    }
}
