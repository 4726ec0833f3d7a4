/*
 * Purchasable items: ad removal, an image pack, budgets, loans, custom images.
 */
namespace Obleza.Contracts.Enums
{
    public enum InAppPurchaseItem
    {
        RemoveAds,
        ImagesPack1,
        Budgets,
        Loans,
        CustomImages
    }
}
