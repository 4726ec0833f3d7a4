using Obleza.Contracts.AppCenterService;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Services;
using Obleza.Core.Definitions.FileHandling;
using Obleza.Core.Definitions.Miscellaneous;
using Obleza.Core.Extensions;
using Obleza.Helpers;
using Obleza.LifecycleEvents;
using Obleza.ViewModels.ItemManagement;
using Shiny;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryImagesPage : InitializableContentPage
    {
    }
}
