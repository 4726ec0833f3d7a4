/*
 * Builds the group header for the calendar page's date-grouped list in code: a two-row grid with
 * the group key shown as a short date above a thin gray divider. The label's style is looked up by
 * key, first in the page's resources and then in the application's.
 */
using Obleza.Helpers;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    public partial class CalendarPage : InitializableContentPage
    {
        private DataTemplate CreateDateGroupHeaderTemplate()
        {
            // The factory runs once per header, so each header gets its own grid, label and
            // divider.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(2),
                    Margin = new Thickness(2)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var dateLabel = new Label
                {
                    HeightRequest = 30,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(dateLabel, 0);
                // The "d" format gives the current culture's short date when Key is a date.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: "{0:d}"));
                // If no resource has this key, the style is null and the label keeps its default
                // look.
                dateLabel.Style = FindStyle("NormalLabelStyle");
                dateLabel.VerticalTextAlignment = TextAlignment.End;
                grid.Children.Add(dateLabel);

                var divider = new BoxView
                {
                    HeightRequest = 2,
                    BackgroundColor = Color.Gray
                };
                Grid.SetRow(divider, 1);
                grid.Children.Add(divider);

                return grid;
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application ones.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A value found here that is not a Style yields null and does not fall back to the
                // application resources.
                return value as Style;
            }

            // Application.Current may be null.
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
