/*
 * The code-behind for a XAML content view; the constructor only loads its compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SampleLoanItemView : ContentView
    {
        public SampleLoanItemView()
        {
            InitializeComponent();
        }
    }
}
