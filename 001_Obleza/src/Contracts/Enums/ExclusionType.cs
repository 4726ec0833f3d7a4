/*
 * Exclusion kinds: a month, a date range, or a non-repetitive range.
 */
namespace Obleza.Contracts.Enums
{
    public enum ExclusionType
    {
        Month,
        DateRange,
        DateRangeNonRepetitive
    }
}
