/*
 * Builds in code the view for one account item on the transaction editing page: a framed
 * horizontal row holding a 48x48 SVG image and a wrapping name label, both bound to the item's
 * AccountItemViewModel. Tapping the frame runs SetSelectedAccountCommand on the nearest ancestor
 * TransactionEditionViewModel, passing the tapped item. Styles are looked up by key, first in the
 * page's resources and then in the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Syncfusion.Licensing;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    public partial class TransactionEditionPage : InitializableContentPage
    {
        private Frame CreateAccountItemView()
        {
            var frame = new Frame
            {
                Style = (Style)GetTemplateResource("ListFrameStyle")
            };

            // The binding reads IsWindows from the ancestor page view model, not from the item.
            // When that value matches "True", the trigger sets the frame's requested width to 180.
            var isWindowsTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsWindows", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))),
                Value = "True"
            };
            isWindowsTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.WidthRequestProperty,
                Value = 180d
            });
            frame.Triggers.Add(isWindowsTrigger);

            var tapGesture = new TapGestureRecognizer();
            // The command lives on the page view model, so a relative source walks up to the
            // TransactionEditionViewModel binding context instead of using the item's.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SetSelectedAccountCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))));
            // Binding to "." passes the item's whole binding context as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tapGesture);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(4d)
            };

            var image = new SvgCachedImage
            {
                Margin = new Thickness(8d),
                WidthRequest = 48d,
                HeightRequest = 48d
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding(nameof(AccountItemViewModel.Image)));
            stack.Children.Add(image);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(AccountItemViewModel.Name)));
            nameLabel.Style = (Style)GetTemplateResource("NormalLabelStyle");
            nameLabel.LineBreakMode = LineBreakMode.WordWrap;
            nameLabel.Margin = new Thickness(0d, 0d, 16d, 0d);
            stack.Children.Add(nameLabel);

            frame.Content = stack;
            return frame;
        }

        private object GetTemplateResource(string key)
        {
            // Page resources take precedence, and the null check lets the lookup fall through when
            // the page has none.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            // Reached only when neither dictionary yielded the key; with no current application
            // this returns null.
            return Application.Current?.Resources[key];
        }
    }
}
