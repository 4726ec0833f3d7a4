/*
 * Builds a chart value template: a small rounded frame, coloured by app theme, holding a label
 * that shows a point's YValue through the currency converter.
 */
using Obleza.Helpers;

using Obleza.ViewModels.Tabs;
using Obleza.Views.UserControls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfChart.XForms;
using Obleza.Models;

namespace Obleza.Views.Tabs
{
    public partial class SummaryPage : InitializableContentPage
    {
        private DataTemplate CreateChartValueTemplate()
        {
            // The factory runs once per created view, so each value gets its own Frame and Label
            // instead of sharing one.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    CornerRadius = 4f,
                    BorderColor = new Color(0.2, 0.2, 0.2, 1),
                    Padding = new Thickness(4)
                };
                // This cast throws unless the resource is a Color, while the later `as` casts give
                // null instead.
                frame.SetAppThemeColor(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindStaticResource("PageBackground_Light"),
                    (Color)FindStaticResource("PageBackground_Dark"));

                var label = new Label
                {
                    FontSize = 12
                };
                // The path resolves against the created view's BindingContext.
                label.SetBinding(Label.TextProperty,
                    new Binding(nameof(ChartDataPoint.YValue),
                        converter: FindStaticResource("CurrencyConverter") as IValueConverter));
                label.Style = FindStaticResource("NormalLabelStyle") as Style;

                frame.Content = label;
                return frame;
            });
        }
    }
}
