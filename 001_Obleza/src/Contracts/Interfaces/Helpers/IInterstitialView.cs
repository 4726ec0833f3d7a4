using System.Threading.Tasks;

namespace Obleza.Contracts.Interfaces.Helpers
{
    /// <summary>
    /// Interstitial ad contract by unit id: a synchronous Preload and an awaitable Show.
    /// </summary>
    public interface IInterstitialView
    {
        void Preload(string adUnit);
        Task Show(string adUnit);
    }
}
