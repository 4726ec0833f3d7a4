// Stand-in for Plugin.InAppBilling's store connection: it connects, but the store has no
// products and no purchases, and a purchase does not go through (null, which the app reports as
// "connection not available"). A product that a test purchased with
// CrossInAppBilling.AddTestPurchase is known to the store, and its purchase is listed.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    internal class InAppBillingImplementation : IInAppBilling
    {
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true)
        {
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            lock (CrossInAppBilling.TestPurchases)
            {
                IEnumerable<InAppBillingProduct> products = productIds
                    .Where(id => CrossInAppBilling.TestPurchases.Any(p => p.ProductId == id))
                    .Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = string.Empty })
                    .ToList();
                return Task.FromResult(products);
            }
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (CrossInAppBilling.TestPurchases)
            {
                IEnumerable<InAppBillingPurchase> purchases = CrossInAppBilling.TestPurchases.ToList();
                return Task.FromResult(purchases);
            }
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId)
        {
            return Task.FromResult<InAppBillingPurchase>(null);
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            return Task.FromResult(true);
        }
    }
}
