using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Selection
{
    public partial class CategorySelectionPage : InitializableContentPage
    {
    }
}
