/*
 * Builds in code the visual tree for one purchasable item: a tappable frame holding the product
 * name and its localized price, styled from page or application resources. Bindings resolve
 * against each item's binding context (Product and IsPurchased). Tapping sends the item to a
 * command on the nearest ancestor whose context is a MoreViewModel. When IsPurchased matches,
 * triggers recolour the frame and labels and swap the price for a translated purchased text.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : InitializableContentPage
    {
        private sealed class PurchaseItemTemplate
        {
            /// <summary>
            /// Used only for resource lookup; it may be null, in which case only application
            /// resources are searched.
            /// </summary>
            private readonly MorePage page;

            public PurchaseItemTemplate(MorePage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Every call builds a fresh, independent frame, so items never share controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The cast of the style resource throws if the key holds a non-Style value; a
                // missing key gives null and leaves the default style.
                var frame = new Frame
                {
                    HeightRequest = 80d,
                    Style = (Style)FindResource("ButtonFrameStyle"),
                    Padding = new Thickness(0d)
                };

                // The platform value is chosen when the width is assigned: 500 on Android and iOS,
                // 200 on UWP.
                var width = new OnPlatform<double>();
                width.Platforms.Add(new On { Platform = new List<string> { Device.Android, Device.iOS }, Value = 500d });
                width.Platforms.Add(new On { Platform = new List<string> { Device.UWP }, Value = 200d });
                frame.WidthRequest = width;

                // The background changes only while IsPurchased matches the trigger value; when it
                // stops matching, the style's colour returns.
                var framePurchasedTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsPurchased"),
                    Value = "True"
                };
                framePurchasedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("PurchasedColor")
                });
                frame.Triggers.Add(framePurchasedTrigger);

                var tap = new TapGestureRecognizer();
                // The command comes from the page's view model, not from the item, found by
                // walking up to the first ancestor whose binding context is a MoreViewModel.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("PurchaseCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MoreViewModel))));
                // The "." path passes the whole item as the parameter, so the command knows which
                // product was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Center
                };

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Product.Name");
                nameLabel.Style = (Style)FindResource("ButtonLabelStyle");
                var namePurchasedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsPurchased"),
                    Value = "true"
                };
                namePurchasedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("NormalTextColor_Light")
                });
                nameLabel.Triggers.Add(namePurchasedTrigger);
                content.Children.Add(nameLabel);

                var priceLabel = new Label();
                priceLabel.SetBinding(Label.TextProperty, "Product.LocalizedPrice");
                priceLabel.Style = (Style)FindResource("AmountLabelStyle");
                var pricePurchasedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsPurchased"),
                    Value = "true"
                };
                // The translated text is resolved once, when this template is built, so a later
                // language change does not update frames already created.
                pricePurchasedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = ((IMarkupExtension)new TranslateExtension { Text = "PurchasedString" }).ProvideValue(null)
                });
                pricePurchasedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("NormalTextColor_Light")
                });
                priceLabel.Triggers.Add(pricePurchasedTrigger);
                content.Children.Add(priceLabel);

                frame.Content = content;
                return frame;
            }

            /// <summary>
            /// Page resources win over application resources for the same key, so the page can
            /// override a shared style; if neither has the key, null comes back.
            /// </summary>
            private object FindResource(string key)
            {
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
