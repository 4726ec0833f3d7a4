/*
 * Builds the chart's value-label template, where each point shows its YValue through the currency
 * converter in a theme-dependent text color. Resource lookups try the page's resources first, then
 * the application's.
 */
using System.Diagnostics.CodeAnalysis;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : InitializableContentPage
    {
        private DataTemplate CreateChartValueLabelTemplate()
        {
            // The factory runs once per data item, so every item gets its own label and binding.
            return new DataTemplate(() =>
            {
                var valueLabel = new Label();
                valueLabel.SetBinding(Label.TextProperty,
                    new Binding("YValue", converter: (IValueConverter)FindStaticResource("CurrencyConverter")));
                valueLabel.SetAppThemeColor(Label.TextColorProperty,
                    (Color)FindStaticResource("NormalTextColor_Light"),
                    (Color)FindStaticResource("NormalTextColor_Dark"));

                var layout = new StackLayout();
                layout.Children.Add(valueLabel);
                return layout;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page-level keys take precedence over application-level keys of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
