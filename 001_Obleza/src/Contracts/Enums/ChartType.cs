/*
 * Two chart styles, column or pie; Column is the zero value.
 */
namespace Obleza.Contracts.Enums
{
    public enum ChartType
    {
        Column,
        Pie
    }
}
