/*
 * Budget editing page whose constructor loads its compiled XAML layout, then attaches a new view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obleza.Helpers;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Views.ItemEdition
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BudgetEditionPage : InitializableContentPage
	{
		public BudgetEditionPage()
		{
			InitializeComponent();
			// Set after InitializeComponent, so the controls built from the XAML bind to this view
			// model.
			BindingContext = new BudgetEditionViewModel();
		}
	}
}
