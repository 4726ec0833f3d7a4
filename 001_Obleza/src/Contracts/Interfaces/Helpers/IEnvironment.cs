using Xamarin.Forms;

namespace Obleza.Contracts.Interfaces.Helpers
{
    /// <summary>
    /// Status bar colouring, with an optional dark tint flag defaulting to false.
    /// </summary>
    public interface IEnvironment
    {
        void SetStatusBarColor(Color color, bool darkStatusBarTint = false);
    }
}
