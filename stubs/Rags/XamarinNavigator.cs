// Stand-in for the Rags library's Xamarin navigator: it sets the application's root page.
using Xamarin.Forms;

namespace Rags.Navigation.Xamarin
{
    public interface INavigator
    {
        void GoToRoot(Page page);
    }

    public class XamarinNavigator : INavigator
    {
        public void GoToRoot(Page page)
        {
            Application.Current.MainPage = page;
        }
    }
}
