/*
 * Sets up a reports page with income and expense charts. The constructor builds the visual tree
 * and then gives all four chart series one custom color list, chosen from the app's requested
 * theme. When the page appears and again when it is resized, it measures the main grid's width
 * with ScreenHelper. It then stores the resulting wide-screen flag on the bound view model so
 * bindings can switch layout.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Syncfusion.SfChart.XForms;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Obleza.Views.Tools
{
    public partial class ReportsPage : InitializableContentPage
    {
        private Grid MainGrid;
        private ChartLegend IncomeLegend;
        private ChartLegend ExpenseLegend;
        private PieSeries incomeSerie;
        private PieSeries expenseSerie;
        private BarSeries incomeBarSeries;
        private BarSeries expenseBarSeries;

        #region Constructors

        public ReportsPage()
        {
            // This must run before SetColorPalettes, because that method dereferences the series
            // fields.
            InitializeComponent();

            SetColorPalettes();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Dark gets the first 19-color list; any other theme value, including Light or
        /// Unspecified, gets the second. The theme is read only when this runs, so the returned
        /// colors do not follow a later theme change on their own.
        /// </summary>
        IList<Color> GetBrushes()
        {
            IList<Color> brushes;
            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
            {
                brushes = new List<Color> { Color.FromHex("#ffff9494"), Color.FromHex("#ffffb450"), Color.FromHex("#fffffa92"), Color.FromHex("#ffaeff7a"), Color.FromHex("#ff7efdff"), Color.FromHex("#ffe5aaff"), Color.FromHex("#ffb6eaab"), Color.FromHex("#ff7abeff"), Color.FromHex("#ffd0ae81"), Color.FromHex("#ff7cef9b"), Color.FromHex("#ffacb6ff"), Color.FromHex("#ffff8d71"), Color.FromHex("#ffd5c5ff"), Color.FromHex("#ffaeff46"), Color.FromHex("#ffa1fdef"), Color.FromHex("#ff8fb7d3"), Color.FromHex("#ffd5caa2"), Color.FromHex("#ffbff263"), Color.FromHex("#ff89da78") };
            }
            else
            {
                brushes = new List<Color> { Color.FromHex("#ffb90000"), Color.FromHex("#ffa16d00"), Color.FromHex("#ff756d00"), Color.FromHex("#ff368b00"), Color.FromHex("#ff006465"), Color.FromHex("#ff8300bf"), Color.FromHex("#ff2b711c"), Color.FromHex("#ff004a91"), Color.FromHex("#ff4d381d"), Color.FromHex("#ff094e1c"), Color.FromHex("#ff1731ff"), Color.FromHex("#ff651400"), Color.FromHex("#ff5f25ff"), Color.FromHex("#ff006766"), Color.FromHex("#ff01443a"), Color.FromHex("#ff294e68"), Color.FromHex("#ff726533"), Color.FromHex("#ff496c09"), Color.FromHex("#ff6a2f1d") };
            }

            return brushes;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The update is skipped when the binding context is null or is not a ViewModelBase.
            if (BindingContext is ViewModelBase viewModel)
            {
                // Xamarin.Forms reports Width as -1 before the first layout pass, so this value
                // can differ from the one computed after sizing.
                bool isWideScreen = ScreenHelper.IsWideScreen(MainGrid.Width);
                viewModel.IsWide = isWideScreen;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (BindingContext is ViewModelBase viewModel)
            {
                // This uses the grid's width rather than the page width argument, so each resize,
                // such as a rotation, re-evaluates the flag from the grid.
                bool isWideScreen = ScreenHelper.IsWideScreen(MainGrid.Width);
                viewModel.IsWide = isWideScreen;
            }
        }

        void SetColorPalettes()
        {
            IList<Color> brushes = GetBrushes();

            // The same list instance goes to all four series, so pie and bar charts color
            // categories in the same order.
            incomeSerie.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel() { Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Custom, CustomBrushes = brushes };
            expenseBarSeries.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel() { Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Custom, CustomBrushes = brushes };
            incomeBarSeries.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel() { Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Custom, CustomBrushes = brushes };
            expenseSerie.ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel() { Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Custom, CustomBrushes = brushes };
        }

        #endregion Methods
    }
}
