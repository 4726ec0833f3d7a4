/*
 * Builds, in code, the header and footer views for grouped items, looking up styles and converters
 * by key in the page's resources and then the application's. The header is a two-row grid with the
 * group's key in a label above a gray rule. The footer is a transparent spacer.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class AccountsPage : InitializableContentPage
    {
        private DataTemplate CreateGroupHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(2),
                    Margin = new Thickness(2)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.End,
                    Style = FindResource("SmallLabelStyle") as Style
                };
                // If the converter key is missing, the binding runs without a converter and shows
                // the key as it is.
                label.SetBinding(Label.TextProperty, new Binding("Key", converter: FindResource("EnumConverter") as IValueConverter));
                Grid.SetRow(label, 0);
                grid.Children.Add(label);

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

        private DataTemplate CreateGroupFooterTemplate()
        {
            // A fixed 10-unit transparent gap separates one group from the next.
            return new DataTemplate(() => new BoxView
            {
                HeightRequest = 10,
                BackgroundColor = Color.Transparent
            });
        }

        private object FindResource(string key)
        {
            // Page resources are checked first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // Null is returned when neither dictionary has the key. The `as` casts above also turn
            // a value of the wrong type into null.
            return null;
        }
    }
}
