/*
 * Kinds of stored item, from accounts through transactions, images and exclusions.
 */
namespace Obleza.Contracts.Enums
{
    public enum ItemType
    {
        Account,
        Category,
        Budget,
        Loan,
        Recurring,
        Transaction,
        Image,
        Exclusion
    }
}
