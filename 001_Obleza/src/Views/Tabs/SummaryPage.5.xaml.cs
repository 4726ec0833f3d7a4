using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    public partial class SummaryPage : InitializableContentPage
    {
    }
}
