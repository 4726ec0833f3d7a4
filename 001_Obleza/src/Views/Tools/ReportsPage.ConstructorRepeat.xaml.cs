/*
 * Gives the partial ReportsPage, a page deriving from InitializableContentPage, a parameterless
 * constructor whose only work is loading the page's XAML layout.
 */
using Obleza.Components.Dashboard;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Model.Transactions;
using Obleza.Contracts.Params;
using Obleza.ExtensionMethods;
using Obleza.Globalization;
using Obleza.Helpers;
using Obleza.Utitilies;
using Obleza.ViewModels;
using Obleza.ViewModels.Components.Common;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Tools;
using Obleza.Views.Transactions;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.Views.Tools
{
    //Code Behind
    public partial class ReportsPage : InitializableContentPage
    {
        public ReportsPage()
        {
            // Must run before any code reads elements named in the XAML, because those fields stay
            // null until the markup is loaded.
            InitializeComponent();
        }
    }
}
