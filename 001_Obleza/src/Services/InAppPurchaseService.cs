/*
 * Wraps the cross-platform in-app billing plugin. It picks store product ids per platform, loads
 * product and ownership state into PurchaseItems and SettingsService flags, and runs single
 * purchases. PurchaseItems stays null until InitInAppPurchasesAsync completes a successful load.
 * Each Purchase*Async method goes through PurchaseItemAsync, which connects, checks existing
 * purchases, buys only when the product is not owned, and disconnects in a finally block. A
 * product counts as owned only when a Purchased record exists and no Refunded record has the same
 * id. Failures are shown as a toast, or as a notification on UWP.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Resources;
using Plugin.InAppBilling;
using Serilog;
using Shiny.Notifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace Obleza.Services
{
    public class InAppPurchaseService
    {
        public InAppPurchaseService()
        {
            // Store product ids differ per platform. GetProductId, InitInAppPurchasesAsync and the
            // purchase methods all read these fields, so changing an id here changes which store
            // product they use.
            if (Device.RuntimePlatform == Device.Android)
            {
                _adsPackName = "remove_ads";
                _imagesPack1Name = "images_pack1";
                _budgetsPackName = "budgetspack";
                _customImagesPack = "custom_images_pack";
                _loansPack = "loans_pack";
            }
            else if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == "macOS")
            {
                _adsPackName = "obleza_remove_ads";
                _imagesPack1Name = "obleza_images_pack1";
                _budgetsPackName = "obleza_budgets_pack";
                _customImagesPack = "custom_images_pack";
                _loansPack = "loans_pack";
            }
            else //UWP
            {
                // Any runtime platform not matched above falls through to this set, not only UWP.
                _adsPackName = "RemoveAds";
                _imagesPack1Name = "CategoryImagePack1";
                _budgetsPackName = "BudgetsPack"; 
                _customImagesPack = "CustomImagesPack";
                _loansPack = "LoansPack";
            }
        }
        IEnumerable<InAppBillingProduct> _productItems;
        /// <summary>
        /// Field initializers run before the constructor body, and every branch assigns all five
        /// ids, so these empty defaults are always replaced.
        /// </summary>
        string _adsPackName = string.Empty;
        string _imagesPack1Name = string.Empty;
        string _budgetsPackName = string.Empty;
        string _customImagesPack = string.Empty;
        string _loansPack = string.Empty;

        /// <summary>
        /// Null until InitInAppPurchasesAsync succeeds. Each successful run replaces it with a new
        /// collection, so bindings see a new instance rather than change notifications on the old
        /// one.
        /// </summary>
        public ObservableCollection<InAppItemPurchase> PurchaseItems { get; set; }
        public async Task InitInAppPurchasesAsync()
        {
            if (CrossInAppBilling.IsSupported == false)
            {
                // On unsupported platforms nothing is loaded and the SettingsService flags are not
                // touched.
                return;
            }

            try
            {
                await CrossInAppBilling.Current.DisconnectAsync(); //Added because changing hubs caused an in app purchases error

                //Now we connect
                if (await CrossInAppBilling.Current.ConnectAsync(true))
                {
                    try
                    {
                        //try to find out if they already purchased this 
                        string[] productIds = new string[]
                        {
                            _adsPackName,
                            _imagesPack1Name,
                            _budgetsPackName,
                            _customImagesPack,
                            _loansPack
                        };

                        //Loads information about the products (price, currency, description...)
                        _productItems = await CrossInAppBilling.Current.GetProductInfoAsync(Plugin.InAppBilling.ItemType.InAppPurchase, productIds);

                        //This allows us to check if they have purchased the digital good before
                        var oPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(Plugin.InAppBilling.ItemType.InAppPurchase);

                        PurchaseItems = new ObservableCollection<InAppItemPurchase>();

                        // Only non-null products that the store returns get an entry. Ids the
                        // store omits have no entry and so read as not purchased below.
                        if (_productItems != null)
                        { 
                        foreach (var product in _productItems)
                        {
                            if (product != null)
                            {
                                PurchaseItems.Add(new InAppItemPurchase()
                                {
                                    Product = product,
                                    IsPurchased = GetIsPurchased(oPurchases, product)
                                });
                            }
                        }
                        }

                        // Each flag is true only if the store returned that product and it is
                        // owned. For example, a store that returns no product info leaves every
                        // flag false, even when purchases exist.
                        SettingsService.IsRemoveAdsPurchased = PurchaseItems.Any(p => p.Product.ProductId == _adsPackName && p.IsPurchased);
                        SettingsService.IsCategoryPack1Purchased = PurchaseItems.Any(p => p.Product.ProductId == _imagesPack1Name && p.IsPurchased);
                        SettingsService.IsBudgetsPackPurchased = PurchaseItems.Any(p => p.Product.ProductId == _budgetsPackName && p.IsPurchased);
                        SettingsService.IsLoansPackPurchased = PurchaseItems.Any(p => p.Product.ProductId == _loansPack && p.IsPurchased);
                        SettingsService.IsCustomImagesPackPurchased = PurchaseItems.Any(p => p.Product.ProductId == _customImagesPack && p.IsPurchased);

                        // Set only when the whole load succeeds; an exception above skips it.
                        SettingsService.IsInAppPurchasesInitialized = true;
                    }
                    catch (Exception e)
                    {
                        Log.Error(e.Message);
                    }
                    finally
                    {
                        // The disconnect runs here and again in the outer finally, so a successful
                        // run disconnects twice.
                        await CrossInAppBilling.Current.DisconnectAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

      

        bool GetIsPurchased(IEnumerable<InAppBillingPurchase> purchases, InAppBillingProduct product)
        {
            // When purchases is null, both checks are false. Example: a Purchased record and a
            // Refunded record for the same id give isPurchased true and isRefunded true, so the
            // result is false.
            var isPurchased = (purchases != null ? purchases.Any(p => p.ProductId == product.ProductId && p.State == PurchaseState.Purchased) : false);
            var isRefunded = (purchases != null ? purchases.Any(p => p.ProductId == product.ProductId && p.State == PurchaseState.Refunded) : false);

            return isPurchased && !isRefunded;
        }

        public async Task<bool> PurchaseRemoveAdsAsync()
        {
            return await PurchaseItemAsync(_adsPackName); 
        }

        public async Task<bool> PurchasePack1Async()
        {
            return await PurchaseItemAsync(_imagesPack1Name); 
        }

        public async Task<bool> PurchaseBudgetsPackAsync()
        {
            return await PurchaseItemAsync(_budgetsPackName);
        }

        public async Task<bool> PurchaseLoansPackAsync()
        {
            return await PurchaseItemAsync(_loansPack);
        }

        public async Task<bool> PurchaseCustomImagesPackAsync()
        {
            return await PurchaseItemAsync(_customImagesPack);
        }

        #region purchase management 
        public async Task<bool> PurchaseItemAsync(string productID)
        {
            bool isPurchased = false;

            try
            { 
                try
                {
                    // A "Try" event is sent for every attempt, before any connection is made.
                    Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Purchase", new Dictionary<string, string>
                    {
                        {"Try",productID},
                    });
                    // A failed connection only shows the message. The purchase query below still
                    // runs, and any exception it raises goes to the catch, which shows the same
                    // message.
                    if (!await CrossInAppBilling.Current.ConnectAsync(true))
                    {
                        if (Device.RuntimePlatform == "UWP")
                        {
                            await GlobalData.NotificationManager.Send(AppResources.ConnectionNotAvailableTitle, AppResources.ConnectionNotAvailableMessage);
                        }
                        else
                        {
                            await GlobalData.DisplayToast(AppResources.ConnectionNotAvailableMessage);
                        }
                    }

                    //try to find out if they already purchased this 
                    var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(Plugin.InAppBilling.ItemType.InAppPurchase);
                    // Same ownership rule as GetIsPurchased, with a null purchases list counting
                    // as not owned.
                    bool isAlreadyPurchased = purchases?.Any(p => p.ProductId == productID && p.State == PurchaseState.Purchased) ?? false;
                    bool isRefunded = purchases?.Any(p => p.ProductId == productID && p.State == PurchaseState.Refunded) ?? false;

                    isPurchased = isAlreadyPurchased && !isRefunded;

                    // A product that is already owned returns true without opening the store
                    // purchase flow.
                    if (!isPurchased)
                    {

                        var purchase = await CrossInAppBilling.Current.PurchaseAsync(productID);
                       
                        // A null purchase leaves isPurchased false and is reported with the
                        // connection message.
                        if (purchase == null)
                        {
                            if (Device.RuntimePlatform == "UWP")
                            {
                                await GlobalData.NotificationManager.Send(AppResources.ConnectionNotAvailableTitle, AppResources.ConnectionNotAvailableMessage);
                            }
                            else
                            {
                                await GlobalData.DisplayToast(AppResources.ConnectionNotAvailableMessage);
                            }
                        }
                        else
                        {
                            var identifier = purchase.Id;
                            var token = purchase.PurchaseToken;
                            var state = purchase.State;

                            // On Android the purchase token is acknowledged before success is
                            // reported, because Google Play requires in-app purchases to be
                            // acknowledged.
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                await CrossInAppBilling.Current.AcknowledgePurchaseAsync(token);
                            }

                            //Now the information that indicated that the purchase succeeded is updated
                            isPurchased = true;
                        }
                    }
                    else
                    {
                        // The "Completed" event is sent on this branch, where the product is
                        // already owned.
                        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Purchase", new Dictionary<string, string>
                        {
                            {"Completed",productID},
                        });
                    }
                }
                catch (Exception e)
                {
                    //Something bad has occurred, alert user
                    var message = e.Message;

                    // Every exception, whatever its cause, is reported with the
                    // connection-unavailable message, and e.Message is not shown.
                    if (Device.RuntimePlatform == "UWP")
                    {
                        await GlobalData.NotificationManager.Send(AppResources.ConnectionNotAvailableTitle, AppResources.ConnectionNotAvailableMessage);
                    }
                    else
                    {
                        await GlobalData.DisplayToast(AppResources.ConnectionNotAvailableMessage);
                    }
                }
            }
            finally
            {
                // The store connection is closed on every path, including after the catch.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            return isPurchased;
        }

        internal string GetProductId(InAppPurchaseItem item)
        {
            string productId = string.Empty;
            // Maps an InAppPurchaseItem to this platform's store id. A value with no case returns
            // string.Empty.
            switch(item)
            {
                case InAppPurchaseItem.RemoveAds:
                    productId = _adsPackName;
                    break;

                case InAppPurchaseItem.Budgets:
                    productId = _budgetsPackName;
                    break;

                case InAppPurchaseItem.ImagesPack1:
                    productId = _imagesPack1Name;
                    break;

                case InAppPurchaseItem.CustomImages:
                    productId = _customImagesPack;
                    break;

                case InAppPurchaseItem.Loans:
                    productId = _loansPack;
                    break;
            }
            return productId;
        }


        #endregion

    }
}
