/*
 * Sets up the "more" tab's premium and support buttons around the in-app purchase service. The
 * constructor builds the page and starts the premium button check, which enables the button after
 * a past purchase and shows it only when products exist. The premium click opens the in-app page
 * as a popup. The support click tries to buy the pro version and activates it on success, or
 * otherwise opens a support web page.
 */
using Obleza.Helpers;
using Obleza.Resources.Localization;
using Obleza.Services;
using Obleza.Services.AppCenter;
using Obleza.Services.InAppPurchase;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class MorePage : InitializableContentPage
    {
        public MorePage()
        {
            InitializeComponent();

            // The check is not awaited, so the constructor returns first and the button's state is
            // set once the product query finishes.
            HandleInAppPurchasesButtonVisibilty();

            // The page is its own binding context, so XAML bindings can reach InAppItemTemplate.
            BindingContext = this;
        }

        /// <summary>
        /// Items must expose a Product property with Name and LocalizedPrice, or the labels stay
        /// empty.
        /// </summary>
        public DataTemplate InAppItemTemplate { get; } = new DataTemplate(() =>
        {
            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "Product.Name");

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, "Product.LocalizedPrice");

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { nameLabel, priceLabel }
            };
        });

        private async void HandleInAppPurchasesButtonVisibilty()
        {
            // With a null service, null == true yields false, so the button stays disabled.
            MoreMenuPremiumSectionButton.IsEnabled = InAppPurchaseService.Current?.HadMadeSuccessfulInAppPurchases() == true;
            if (InAppPurchaseService.Current == null)
            {
                MoreMenuPremiumSectionButton.IsVisible = false;
                return;
            }
            // An empty product list hides the button; any returned product shows it.
            MoreMenuPremiumSectionButton.IsVisible = (await InAppPurchaseService.Current.GetProductsAsync(ProductType.Inapp)).Any();
        }

        private async void InAppPurchasesButton_Clicked(object sender, EventArgs e)
        {
            AppCenterService.Current?.TrackEvent(nameof(MoreMenuPremiumSectionButton));

            await PopupNavigation.PushAsync(new InAppPage());
        }

        private async void SupportButton_ClickedAsync(object sender, EventArgs e)
        {
            AppCenterService.Current?.TrackEvent(nameof(SupportButton));

            // Activation and the success toast run only when the purchase reports true.
            if (await InAppPurchaseService.Current.PurchaseProAsync())
            {
                SetBusy(true);

                await InAppPurchaseService.Current.ActivateProVersionAsync();

                await ToastService.Current.LongAlert(AppResources.OrderSuccessfulMessage);
            }
            else
            {
                await Browser.OpenAsync(string.Format(AppResources.SupportMeUriFormat, (DateTime.Now.Day <= 21) ? "en" : "de"));
            }
        }
    }
}
