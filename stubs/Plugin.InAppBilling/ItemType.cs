// Stand-in for Plugin.InAppBilling's ItemType: the kind of store item.
namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase
    }
}
