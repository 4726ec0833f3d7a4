/*
 * Reusable list-item view whose layout comes entirely from its compiled XAML markup.
 */
using Obleza.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListItemEditDeleteView : ContentView
	{
		public ListItemEditDeleteView()
		{
			// Builds the child controls from the XAML; without this call the view stays empty.
			InitializeComponent();
		}
	}
}
