// Stand-in for Plugin.InAppBilling's PurchaseState: the state of a listed purchase.
namespace Plugin.InAppBilling
{
    public enum PurchaseState
    {
        Purchased,
        Refunded
    }
}
