using Xamarin.Forms;

namespace Obleza.CustomControls
{
    /// <summary>
    /// The amount entry of CurrencyEntryView; on Android its renderer accepts either decimal separator.
    /// </summary>
    public class CurrencyEntry : Entry
    {
    }
}
