/*
 * A plain StackLayout subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace Obleza.CustomControls
{
    public class CustomCollectionsLayout : StackLayout
    {
    }
}
