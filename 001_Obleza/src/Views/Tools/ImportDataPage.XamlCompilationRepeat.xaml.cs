using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImportDataPage : Helpers.InitializableContentPage
    {
    }
}
