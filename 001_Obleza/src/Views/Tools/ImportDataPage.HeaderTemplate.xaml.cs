/*
 * Builds the header template for date-grouped lists on the import page: each header shows the
 * group key as a short date above a thin gray line. The label's style is looked up in the page's
 * resources first and then in the application's, so a page entry with the same key wins.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Helpers.Import;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    public partial class ImportDataPage : InitializableContentPage
    {
        private DataTemplate CreateDateGroupHeaderTemplate()
        {
            // The factory runs once for each header the list creates, so every header gets its own
            // grid, label and separator.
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
                    VerticalOptions = LayoutOptions.End,
                    Style = FindStyle("NormalLabelStyle"),
                    VerticalTextAlignment = TextAlignment.End
                };
                // The "{0:d}" format shows only the short date part of the group key.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: "{0:d}"));
                Grid.SetRow(dateLabel, 0);
                grid.Children.Add(dateLabel);

                var separator = new BoxView
                {
                    HeightRequest = 2,
                    BackgroundColor = Color.Gray
                };
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                return grid;
            });
        }

        private Style FindStyle(string key)
        {
            // If the page holds the key but its value is not a Style, the method returns null
            // without checking application resources.
            if (Resources != null && Resources.TryGetValue(key, out object pageStyle))
                return pageStyle as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appStyle))
                return appStyle as Style;

            // With no match in either dictionary, the label keeps its default appearance.
            return null;
        }
    }
}
