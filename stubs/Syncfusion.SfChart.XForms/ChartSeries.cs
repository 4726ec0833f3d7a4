// Stand-in for Syncfusion SfChart: the chart series. A series holds its bound points and its
// selected point; nothing is drawn.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries));

        private static readonly BindableProperty SelectedDataPointIndexProperty =
            BindableProperty.Create(nameof(SelectedDataPointIndex), typeof(int), typeof(ChartSeries), -1,
                propertyChanged: OnSelectedDataPointIndexChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedDataPointIndex
        {
            get => (int)GetValue(SelectedDataPointIndexProperty);
            set => SetValue(SelectedDataPointIndexProperty, value);
        }

        public ChartColorModel ColorModel { get; set; } = new ChartColorModel();

        private static void OnSelectedDataPointIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var series = (ChartSeries)bindable;
            (series.Parent as SfChart)?.OnSelectionChanged(series, (int)newValue);
        }
    }

    public class PieSeries : ChartSeries
    {
    }

    public class BarSeries : ChartSeries
    {
    }
}
