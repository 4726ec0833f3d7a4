/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionItemView : ContentView
    {
        public TransactionItemView()
        {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
	}
}
