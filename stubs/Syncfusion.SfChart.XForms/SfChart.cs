// Stand-in for Syncfusion SfChart: the chart view. It holds its series, legend and axes and passes
// its BindingContext to its series; it draws nothing. Setting a series' SelectedDataPointIndex
// raises SelectionChanged, as a tap on a point would.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        private ChartSeriesCollection _series;

        public SfChart()
        {
            Series = new ChartSeriesCollection();
        }

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        public ChartSeriesCollection Series
        {
            get => _series;
            set
            {
                if (_series != null)
                {
                    _series.CollectionChanged -= OnSeriesChanged;
                    foreach (var series in _series)
                    {
                        series.Parent = null;
                    }
                }

                _series = value ?? new ChartSeriesCollection();
                _series.CollectionChanged += OnSeriesChanged;
                foreach (var series in _series)
                {
                    Adopt(series);
                }
            }
        }

        public ChartLegend Legend { get; set; }

        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        internal void OnSelectionChanged(ChartSeries series, int index)
        {
            SelectionChanged?.Invoke(this, new ChartSelectionEventArgs(series, index));
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in _series)
            {
                SetInheritedBindingContext(series, BindingContext);
            }
        }

        private void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ChartSeries series in e.OldItems)
                {
                    series.Parent = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (ChartSeries series in e.NewItems)
                {
                    Adopt(series);
                }
            }
        }

        private void Adopt(ChartSeries series)
        {
            series.Parent = this;
            SetInheritedBindingContext(series, BindingContext);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartSelectionEventArgs : EventArgs
    {
        public ChartSelectionEventArgs(ChartSeries selectedSeries, int selectedDataPointIndex)
        {
            SelectedSeries = selectedSeries;
            SelectedDataPointIndex = selectedDataPointIndex;
        }

        public ChartSeries SelectedSeries { get; }

        public int SelectedDataPointIndex { get; }
    }
}
