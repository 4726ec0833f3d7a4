/*
 * Builds the item template for picking a transaction type: each item becomes a tappable frame
 * holding a centered label, and converters applied to the item set the label's text and text color
 * and the frame's background color. The converters and the frame style are fetched by key through
 * FindResource. Tapping a frame runs a command on the enclosing TransactionEditionViewModel.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    public partial class TransactionEditionPage : InitializableContentPage
    {
        private DataTemplate CreateTransactionTypeTemplate()
        {
            // The factory runs each time the template is realized, so every item gets its own
            // label, frame, trigger and tap recognizer. The binding path "." makes each binding
            // use the item itself as its source.
            return new DataTemplate(() =>
            {
                var typeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16d, 4d),
                    HorizontalOptions = LayoutOptions.Center
                };
                typeLabel.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("EnumConverter")));
                typeLabel.SetBinding(Label.TextColorProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("TransactionTypeToTextColorConverter")));

                var typeFrame = new Frame
                {
                    Style = (Style)FindResource("ListFrameStyle")
                };
                typeFrame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));

                // The frame's own binding context is the item, so RelativeBindingSource walks up
                // to the nearest ancestor whose context is a TransactionEditionViewModel. When
                // that model's IsWindows matches True, the frame requests a width of 180.
                var windowsTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsWindows",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))),
                    Value = "True"
                };
                windowsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 180d });
                typeFrame.Triggers.Add(windowsTrigger);

                var tapRecognizer = new TapGestureRecognizer();
                tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SetSelectedTransactionTypeCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))));
                // The tapped item is passed as the command parameter, which tells the view model
                // which type was chosen.
                tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                typeFrame.GestureRecognizers.Add(tapRecognizer);

                typeFrame.Content = typeLabel;
                return typeFrame;
            });
        }

        /// <summary>
        /// Checks the page's resources first and then the application's, so a page entry wins over
        /// an application entry with the same key. Returns null when neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            {
                return pageValue;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            return null;
        }
    }
}
