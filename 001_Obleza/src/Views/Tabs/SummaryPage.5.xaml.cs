using Obleza.BusinessLogic.Logic;
using Obleza.BusinessLogic.Managers;
using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Logic;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPage : InitializableContentPage
    {
    }
}
