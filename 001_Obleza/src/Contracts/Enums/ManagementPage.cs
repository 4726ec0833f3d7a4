/*
 * Management pages: accounts, categories, budgets, loans, reminders and both image lists.
 */
namespace Obleza.Contracts.Enums
{
    public enum ManagementPage
    {
        Accounts,
        Categories,
        Budgets,
        Loans,
        Reminders,
        AccountImages,
        CategoryImages
    }
}
