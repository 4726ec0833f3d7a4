/*
 * Period kinds: a single month or a free date range.
 */
namespace Obleza.Contracts.Enums
{
    public enum PeriodType
    {
        Month,
        Range
    }
}
