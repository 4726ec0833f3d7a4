/*
 * Builds in code a stack holding one small label that shows a bound YValue through a currency
 * converter, taking the converter and style from the page's resources first and then from the
 * application's.
 */
using Xamarin.Forms;

namespace Obleza.Views.Tabs {
    public partial class SummaryPage : global::Obleza.Helpers.InitializableContentPage {
        private object LoadDataTemplate()
        {
            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, new Binding("YValue", converter: (IValueConverter)FindStaticResource("CurrencyConverter")));
            valueLabel.FontSize = 10;
            valueLabel.Style = (Style)FindStaticResource("NormalLabelColorStyle");

            var layout = new StackLayout();
            layout.Children.Add(valueLabel);
            return layout;
        }

        private object FindStaticResource(string key)
        {
            // A key found in the page's resources shadows the application's; a key found in
            // neither returns null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
