using Obleza.Anotations;
using Obleza.Helpers;
using Obleza.Modules.DataMonitor;
using Obleza.Modules.Services.Dialog;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;

using Microsoft.Extensions.DependencyInjection;

using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    [XamlFilePath("Views\\ItemEdition\\TransactionEditionPage.xaml")]
    public partial class TransactionEditionPage : InitializableContentPage
    {
    }
}
