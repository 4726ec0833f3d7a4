using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanSampleView : ContentView
    {
        public LoanSampleView()
        {
            // Loads the XAML layout; named child elements stay null until this runs.
            InitializeComponent();
        }

        private sealed class SampleLoanTemplate
        {
            internal object[] parentValues;
            internal LoanSampleView root;

            internal object LoadDataTemplate()
            {
                return new SampleLoanItemView();
            }
        }
    }

}
