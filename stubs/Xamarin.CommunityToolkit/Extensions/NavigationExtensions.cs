// Stand-in for Xamarin.CommunityToolkit: ShowPopupAsync. Nothing draws the popup: it is parented to
// the page on top (so it inherits its binding context and resources), opened, announced to the
// platform with the message "Xamarin.CommunityToolkit.ShowPopup" (as Xamarin.Forms announces
// alerts), and its Result is returned.
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static Task<T> ShowPopupAsync<T>(this INavigation navigation, Popup<T> popup)
        {
            popup.Parent = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault() ?? Application.Current.MainPage;
            popup.OnOpened();
            MessagingCenter.Send<BasePopup>(popup, "Xamarin.CommunityToolkit.ShowPopup");
            return popup.Result;
        }
    }
}
