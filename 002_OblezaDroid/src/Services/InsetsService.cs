using Obleza.Contracts.Interfaces.Services;
using Obleza.Droid.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(InsetsService))]
namespace Obleza.Droid.Services
{
    /// <summary>
    /// Android draws the app between the status bar and the navigation bar, so only the page's own
    /// bottom margin is added.
    /// </summary>
    public class InsetsService : IInsetsService
    {
        public double GetSafeAreaBottom(double? bottomMargin) => bottomMargin ?? 0;

        public double GetSafeAreaTop(bool considerNavBar) => 0;

        public double GetSafeAreaLeft() => 0;

        public double GetSafeAreaRight() => 0;
    }
}
