/*
 * Builds the template for date group headers in a grouped list: a two-row grid with the group's
 * date on top and a thin gray rule beneath it.
 */
using Obleza.Contracts.Enums;
using Obleza.ViewModels.DataDisplay;
using Shiny;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    public partial class ReportsPage : Helpers.InitializableContentPage
    {
        private DataTemplate CreateDateGroupHeaderTemplate()
        {
            // The factory runs once for each header created, so every header gets its own grid and
            // controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Text sits at the bottom of a fixed 30-unit band so it rests just above the rule.
                var label = new Label
                {
                    HeightRequest = 30d,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(label, 0);
                // The "d" format shows the group key as a short date in the current culture.
                label.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: "{0:d}"));
                // The page's resources are checked first, then the application's; the final
                // indexer lookup is reached only when both lookups fail.
                label.Style = (Style)(Resources != null && Resources.TryGetValue("NormalLabelStyle", out var style)
                    ? style
                    : Application.Current.Resources.TryGetValue("NormalLabelStyle", out style) ? style : Application.Current.Resources["NormalLabelStyle"]);
                grid.Children.Add(label);

                var line = new BoxView
                {
                    HeightRequest = 2d,
                    BackgroundColor = Color.Gray
                };
                Grid.SetRow(line, 1);
                grid.Children.Add(line);

                return grid;
            });
        }
    }
}
