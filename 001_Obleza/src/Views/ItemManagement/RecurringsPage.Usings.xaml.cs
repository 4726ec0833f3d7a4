using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class RecurringsPage : InitializableContentPage
    {
    }
}
