/*
 * Repeat intervals for bills, from weekly to annual, plus Custom.
 */
namespace Obleza.Contracts.Enums
{
    public enum BillFrequency
    {
        Weekly,
        Fortnightly,
        Monthly,
        Bimonthly,
        Quarterly,
        Semiannual,
        Annual,
        Custom
    }
}
