/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LoanSampleView : ContentView
    {
        public LoanSampleView()
        {
            // Builds the XAML-declared elements of this view.
            InitializeComponent();
        }
    }
}
