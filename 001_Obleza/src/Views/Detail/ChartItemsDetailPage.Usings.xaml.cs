using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Detail
{
    public partial class ChartItemsDetailPage : InitializableContentPage
    {

    }
}
