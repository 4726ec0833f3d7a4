using Obleza.Helpers;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    [XamlFilePath("Views\\Tools\\ImportDataPage.xaml")]
    public partial class ImportDataPage : InitializableContentPage
    {
    }
}
