/*
 * A compiled-XAML content page whose constructor only builds its declared layout.
 */
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountImagesPage : InitializableContentPage
	{
		public AccountImagesPage()
		{
			// Named XAML elements stay null until this call runs.
			this.InitializeComponent();
		}
	}
}
