using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using Shiny;
using Shiny.Notifications;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class CalendarPage : InitializableContentPage
    {
    }
}
