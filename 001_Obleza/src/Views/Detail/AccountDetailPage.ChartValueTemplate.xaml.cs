/*
 * Builds the data template that shows a chart data point's value as a small themed label: a
 * rounded frame holding a label bound to the point's Y value through a currency converter. Colors
 * switch between light and dark resources with the app theme. Every resource is resolved through a
 * lookup that checks the page's own dictionary before the application's.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obleza.Helpers;

namespace Obleza.Views.Detail
{
    public partial class AccountDetailPage : InitializableContentPage
    {
        private DataTemplate CreateChartValueTemplate()
        {
            // Each call of this factory builds a new frame and label, so rendered points never
            // share one view.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    CornerRadius = 4f,
                    BorderColor = Color.Transparent,
                    Padding = new Thickness(4d)
                };
                frame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    (Color)LookupResource("PageBackground_Light"),
                    (Color)LookupResource("PageBackground_Dark"));

                var label = new Label();
                label.SetBinding(Label.TextProperty,
                    new Binding(nameof(ChartDataPoint.YValue), converter: (IValueConverter)LookupResource("CurrencyConverter")));
                label.FontSize = 12;
                label.SetAppThemeColor(Label.TextColorProperty,
                    (Color)LookupResource("NormalTextColor_Light"),
                    (Color)LookupResource("NormalTextColor_Dark"));

                frame.Content = label;
                return frame;
            });
        }

        private object LookupResource(string key)
        {
            // A page-level key shadows an application-level key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // A key missing from both the page and application dictionaries makes this lookup
            // throw, so every key used in the template must exist somewhere.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
