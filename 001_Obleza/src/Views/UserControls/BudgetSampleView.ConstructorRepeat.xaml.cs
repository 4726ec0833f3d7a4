/*
 * Xamarin.Forms content view whose constructor loads its layout from compiled XAML.
 */
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetSampleView : ContentView
    {
        public BudgetSampleView()
        {
            // Builds the XAML-declared elements, which must exist before any named element is
            // used.
            InitializeComponent();
        }
    }
}
