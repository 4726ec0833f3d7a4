/*
 * Builds the page's group header template in code: a two-row grid with a styled label bound to the
 * group's Key, passed through an enum converter, above a thin gray separator line. Resources are
 * found in the page's own dictionary first, then in the application's, and a missing key throws.
 */
using System.Collections.Generic;
using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;
using Serilog;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurringsPage : InitializableContentPage
    {
        private void __InitComponentRuntime()
        {
            // Applies the page's XAML to this instance at runtime.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml((object)this, typeof(global::Obleza.Views.ItemManagement.RecurringsPage));
        }

        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs for each header the template creates, so resources are looked up
            // then; a missing key throws at that point, not when the template is built.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(2),
                    Margin = new Thickness(2)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var keyLabel = new Label();
                Grid.SetRow(keyLabel, 0);
                keyLabel.SetBinding(Label.TextProperty, new Binding("Key", converter: (IValueConverter)FindStaticResource("EnumConverter")));
                keyLabel.HeightRequest = 28;
                keyLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
                grid.Children.Add(keyLabel);

                var separator = new BoxView();
                Grid.SetRow(separator, 1);
                separator.HeightRequest = 2;
                separator.BackgroundColor = Color.Gray;
                grid.Children.Add(separator);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // A key in the page's dictionary takes precedence over the same key at application
            // level.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Throws instead of returning null, so the casts at the call sites never receive null.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
