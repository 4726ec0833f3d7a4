using Obleza.Helpers;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;

using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    public partial class TransactionEditionPage : InitializableContentPage
    {
    }
}
