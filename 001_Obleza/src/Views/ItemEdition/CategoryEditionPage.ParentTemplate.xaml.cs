/*
 * Builds the view for one selectable parent category, ready to be bound to a category item. A
 * styled Frame holds a horizontal row with a 48x48 SVG image and a wrapping name label. Tapping
 * the frame sends the item to a command on the enclosing CategoryEditionViewModel.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition {
    public partial class CategoryEditionPage : global::Obleza.Helpers.InitializableContentPage {

        private View CreateParentCategoryItem() {
            var frame = new Frame();
            frame.Style = (Style)FindStaticResource("ListFrameStyle");

            // Width 200 applies only while the nearest ancestor binding context of type
            // CategoryEditionViewModel has an IsWindows value that matches the string "True".
            var windowsTrigger = new DataTrigger(typeof(Frame)) {
                Binding = new Binding("IsWindows",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategoryEditionViewModel))),
                Value = "True"
            };
            windowsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 200d });
            frame.Triggers.Add(windowsTrigger);

            var tapGesture = new TapGestureRecognizer();
            // The command is looked up on the ancestor view model, not on the item, so every
            // item's tap reaches the same page-level command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("SetSelectedParentCategoryCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategoryEditionViewModel))));
            // "." passes the frame's own binding context, the tapped item, as the command
            // parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tapGesture);

            var stack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(4d)
            };

            var image = new SvgCachedImage {
                Margin = new Thickness(8d),
                WidthRequest = 48d,
                HeightRequest = 48d
            };
            // The binding context must expose Image and Name, as CategoryItemViewModel does.
            image.SetBinding(CachedImage.SourceProperty, nameof(CategoryItemViewModel.Image));
            stack.Children.Add(image);

            var nameLabel = new Label {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(CategoryItemViewModel.Name));
            nameLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
            // Keeps 16 units between the wrapped text and the row's right edge.
            nameLabel.Margin = new Thickness(0d, 0d, 16d, 0d);
            stack.Children.Add(nameLabel);

            frame.Content = stack;
            return frame;
        }
    }
}
