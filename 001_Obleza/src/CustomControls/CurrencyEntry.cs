using Xamarin.Forms;

namespace Obleza.CustomControls
{
    public class CurrencyEntry : Entry
    {
    }
}
