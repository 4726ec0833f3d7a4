/*
 * Grouping keys: category, subcategory, or by day, month or year.
 */
namespace Obleza.Contracts.Enums
{
    public enum GroupType
    {
        Category,
        Subcategory,
        Day,
        Month,
        Year
    }
}
