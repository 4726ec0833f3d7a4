/*
 * Builds the item template for the transaction-type choices on the category edition page. Each
 * item becomes a frame colored by converters from its own value, with a label showing the value as
 * text. The frame widens on Windows and, when tapped, sends its item to the selection command of
 * the nearest ancestor CategoryEditionViewModel.
 */
using Obleza.Helpers;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Obleza.Views.ItemEdition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryEditionPage : InitializableContentPage
    {
        private DataTemplate CreateTransactionTypeTemplate()
        {
            // The factory lambda runs once per displayed item, so each item gets its own frame,
            // trigger and gesture recognizer.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Style = (Style)FindStaticResource("ListFrameStyle")
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("TransactionTypeToColorConverter")));

                // The width setter applies only while the ancestor view model's IsWindows matches;
                // otherwise the frame keeps the width from its style.
                var windowsTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsWindows",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategoryEditionViewModel))),
                    Value = "True"
                };
                windowsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
                frame.Triggers.Add(windowsTrigger);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SetSelectedTransactionTypeCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategoryEditionViewModel))));
                // Binding to "." makes the command parameter the tapped item itself.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGesture);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16d, 4d),
                    HorizontalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("EnumConverter")));
                label.SetBinding(Label.TextColorProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("TransactionTypeToTextColorConverter")));

                frame.Content = label;
                return frame;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page-level key overrides
        /// an application one. A key missing from both yields null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
