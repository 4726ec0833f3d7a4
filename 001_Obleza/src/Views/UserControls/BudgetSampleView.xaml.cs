using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetSampleView : ContentView
    {
        public BudgetSampleView()
        {
            // Builds the children declared in XAML; without it the view is empty.
            InitializeComponent();
        }
    }
}
