/*
 * Builds, in code, the item template for transaction types on the category selection page. Each
 * item becomes a tappable frame whose colours and text come from converters applied to the item.
 * On Windows a trigger fixes the frame's width. A tap hands the item to the page view model's
 * selection command. Styles and converters are resolved by key, from page resources first and then
 * application resources.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Selection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Selection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategorySelectionPage : InitializableContentPage
    {
        private DataTemplate CreateTransactionTypeTemplate()
        {
            // The factory runs once per displayed item, so each item gets its own frame, trigger
            // and tap recognizer.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Style = (Style)LookupResource("ListFrameStyle")
                };
                // Path "." hands the whole transaction type value to the converter, which chooses
                // the background colour.
                frame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(".", converter: (IValueConverter)LookupResource("TransactionTypeToColorConverter")));

                // The item is this frame's binding context, so view-model properties are reached
                // through the nearest ancestor context of type CategorySelectionViewModel.
                var windowsTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsWindows",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategorySelectionViewModel))),
                    Value = "True"
                };
                windowsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 140d });
                frame.Triggers.Add(windowsTrigger);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SetSelectedTransactionTypeCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategorySelectionViewModel))));
                // The tapped item itself becomes the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGesture);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16d, 4d),
                    HorizontalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)LookupResource("EnumConverter")));
                label.SetBinding(Label.TextColorProperty,
                    new Binding(".", converter: (IValueConverter)LookupResource("TransactionTypeToTextColorConverter")));

                frame.Content = label;
                return frame;
            });
        }

        /// <summary>
        /// A key missing from both dictionaries yields null rather than an exception.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            var appResources = Application.Current?.Resources;
            return appResources != null && appResources.TryGetValue(key, out value) ? value : null;
        }
    }
}
