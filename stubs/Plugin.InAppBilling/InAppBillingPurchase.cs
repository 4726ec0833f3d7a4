// Stand-in for Plugin.InAppBilling's InAppBillingPurchase: one purchase the store lists.
namespace Plugin.InAppBilling
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }
    }
}
