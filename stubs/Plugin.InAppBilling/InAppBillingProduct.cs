// Stand-in for Plugin.InAppBilling's InAppBillingProduct: a store product and its price text.
namespace Plugin.InAppBilling
{
    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }
    }
}
