/*
 * Builds, in code, the visual for one category row: a styled frame holding a horizontal row with a
 * switch bound to IsSelected, a colored bar, an SVG image bound to Image and a label bound to
 * Name. Styles and the color converter are found by key, first in the resources of the elements in
 * parentValues, in array order, and then in the application's resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Xamarin.Forms;

namespace Obleza.Views.Tools
{
    public partial class ReportsPage : InitializableContentPage
    {
        private sealed partial class CategoryItemTemplate
        {
            /// <summary>
            /// Elements whose resources are searched before the application's; when null, only
            /// application resources are used.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new Frame
                {
                    Style = (Style)FindResource("ListFrameStyle"),
                    Margin = 0
                };
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Padding = 4 };
                var switchButton = new Switch
                {
                    Style = (Style)FindResource("SwitchStyle")
                };
                switchButton.SetBinding(Switch.IsToggledProperty, "IsSelected");
                layout.Children.Add(switchButton);
                var colorRect = new BoxView
                {
                    CornerRadius = new CornerRadius(2),
                    WidthRequest = 10,
                    Margin = new Thickness(8, 0, 0, 0)
                };
                // The bar's color comes from TransactionType passed through the converter found
                // under this key.
                colorRect.SetBinding(VisualElement.BackgroundColorProperty, new Binding(path: "TransactionType", converter: FindResource("TransactionTypeToColorConverter") as IValueConverter));
                // For rows whose IsParentCategory is false, the bar narrows from 10 to 6 and its
                // left margin grows from 8 to 32, so child rows appear indented under their
                // parent.
                var trigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("IsParentCategory"),
                    Value = "False"
                };
                trigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 6d });
                trigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(32, 0, 0, 0) });
                colorRect.Triggers.Add(trigger);
                layout.Children.Add(colorRect);
                var image = new SvgCachedImage
                {
                    Style = (Style)FindResource("CategoryImageStyle"),
                    Margin = 4
                };
                image.SetBinding(CachedImage.SourceProperty, "Image");
                layout.Children.Add(image);

                var innerLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("NormalLabelStyle")
                };
                innerLabel.SetBinding(Label.TextProperty, "Name");
                layout.Children.Add(innerLabel);
                cell.Content = layout;
                return cell;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // The first element that holds the key wins, so its value shadows the same
                        // key in later elements and in the application.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }
                // If the application lacks the key too, the indexer lookup fails here instead of
                // returning null.
                return Application.Current.Resources.TryGetValue(key, out var applicationValue) ? applicationValue : Application.Current.Resources[key];
            }
        }
    }
}
