/*
 * Declares safe-area inset queries per screen edge; top and bottom take options.
 */
namespace Obleza.Contracts.Interfaces.Services
{
    public interface IInsetsService
    {
        double GetSafeAreaBottom(double? bottomMargin);
        double GetSafeAreaTop(bool considerNavBar);
        double GetSafeAreaLeft();
        double GetSafeAreaRight();
    }
}
