/*
 * Page that creates its own ExportDataViewModel as binding context and, on a button click, hands
 * its dataGrid to that view model's ExportToExcel.
 */
using System;
using Obleza.Helpers;
using Obleza.ViewModels;
using Obleza.ViewModels.Tools;
using Syncfusion.Data.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    public partial class ExportDataPage : InitializableContentPage
    {
        public ExportDataPage()
        {
            InitializeComponent();
            BindingContext = new ExportDataViewModel();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // If the binding context has been replaced by another type, the click does nothing.
            if (BindingContext is ExportDataViewModel vm)
                await vm.ExportToExcel(dataGrid);
        }
    }
}
