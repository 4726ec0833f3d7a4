/*
 * Builds in code the header and footer templates for the page's account type groups, styling and
 * converting the header title through resources that FindResource looks up by key in page
 * resources, then application resources. Each read of either template property creates a new
 * DataTemplate, and the factory runs for each header or footer instance.
 */
using System;
using System.Threading.Tasks;
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using Obleza.Views.UserControls;
using Shiny;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class BalancesPage : InitializableContentPage
    {
        // Header of an account type group: type name above a thin divider
        private DataTemplate GroupHeaderTemplate => new DataTemplate(() =>
        {
            // Both rows size to their content, so the header's height is the title's height plus
            // the divider's 2 units, plus padding and margin.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Padding = new Thickness(2),
                Margin = new Thickness(2)
            };

            // FindResource runs each time a header is built, so a missing style key throws then,
            // not when the page loads.
            var title = new Label
            {
                VerticalOptions = LayoutOptions.End,
                Style = (Style) FindResource("SmallLabelStyle")
            };
            // Binds to Key on the header's binding context, passing it through the resource
            // registered as EnumConverter before display.
            title.SetBinding(Label.TextProperty, new Binding("Key", converter: (IValueConverter) FindResource("EnumConverter")));
            Grid.SetRow(title, 0);
            grid.Children.Add(title);

            var divider = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Color.Gray
            };
            Grid.SetRow(divider, 1);
            grid.Children.Add(divider);

            return grid;
        });

        // Spacing after an account type group
        private DataTemplate GroupFooterTemplate => new DataTemplate(() => new BoxView
        {
            HeightRequest = 10,
            BackgroundColor = Color.Transparent
        });

        private object FindResource(string key)
        {
            // Page resources take precedence over application resources. A key found in neither
            // makes the application dictionary lookup throw.
            if (Resources != null && Resources.TryGetValue(key, out var value)) return value;
            // The exception message is the missing key itself.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
