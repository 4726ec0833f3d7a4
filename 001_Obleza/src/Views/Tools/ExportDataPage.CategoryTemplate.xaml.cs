/*
 * Builds the row template for a list of category items, where each row is a framed horizontal
 * stack holding a selection switch, a coloured bar, an SVG icon and the name label. All bindings
 * use property names of CategoryItemViewModel, so each row's binding context must be such an item.
 * Styles and the colour converter are resolved through FindResource, which checks the page's
 * resources before the application's.
 */
using System;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Shiny;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Obleza.Views.Tools
{
    public partial class ExportDataPage : InitializableContentPage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory runs once for each row the list creates, so every row gets its own
            // controls and bindings instead of sharing one instance.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Style = (Style)FindResource("ListFrameStyle"),
                    Margin = new Thickness(0)
                };

                var itemStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0),
                    Padding = new Thickness(4)
                };

                var switchControl = new Switch
                {
                    Style = (Style)FindResource("SwitchStyle")
                };
                // The binding uses the default mode, so whether toggling writes back to IsSelected
                // depends on the property's default binding mode.
                switchControl.SetBinding(Switch.IsToggledProperty, nameof(CategoryItemViewModel.IsSelected));
                itemStackLayout.Children.Add(switchControl);

                var boxView = new BoxView
                {
                    CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("2"),
                    WidthRequest = 10.0,
                    Margin = new Thickness(8.0, 0.0, 0.0, 0.0)
                };
                boxView.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(CategoryItemViewModel.TransactionType))
                {
                    Converter = (IValueConverter)FindResource("TransactionTypeToColorConverter")
                });
                // For subcategories (IsParentCategory false) the bar narrows from 10 to 6 and its
                // left margin grows from 8 to 32, which indents them under their parent. When the
                // value is true, the trigger does not apply and the initial values stay.
                var subcategoryTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding(nameof(CategoryItemViewModel.IsParentCategory)),
                    Value = false
                };
                subcategoryTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 6.0 });
                subcategoryTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(32.0, 0.0, 0.0, 0.0) });
                boxView.Triggers.Add(subcategoryTrigger);
                itemStackLayout.Children.Add(boxView);

                var imageControl = new SvgCachedImage
                {
                    Style = (Style)FindResource("CategoryImageStyle"),
                    Margin = new Thickness(4)
                };
                imageControl.SetBinding(CachedImage.SourceProperty, nameof(CategoryItemViewModel.Image));
                itemStackLayout.Children.Add(imageControl);

                var labelControl = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("NormalLabelStyle")
                };
                labelControl.SetBinding(Label.TextProperty, nameof(CategoryItemViewModel.Name));
                itemStackLayout.Children.Add(labelControl);

                frame.Content = itemStackLayout;
                return frame;
            });
        }

        private object FindResource(string key)
        {
            // && binds tighter than ||, so the page dictionary is tried first. The application
            // dictionary is tried when the page has no resources or lacks the key.
            if (Resources != null && Resources.TryGetValue(key, out var value) || Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached only when neither dictionary holds the key, so the missing key surfaces as
            // an indexer error rather than as a null style.
            return Application.Current.Resources[key];
        }
    }
}
