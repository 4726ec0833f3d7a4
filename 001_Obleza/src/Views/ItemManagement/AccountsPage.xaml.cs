/*
 * Code-behind for a XAML page whose constructor only loads the page's markup.
 */
using Microsoft.AppCenter.Analytics;
using Obleza.Helpers;

using Syncfusion.SfDataGrid.XForms;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class AccountsPage : InitializableContentPage
	{
		public AccountsPage ()
		{
			// Builds the controls declared in the paired XAML file.
			InitializeComponent ();
        }    
	}
}
