/*
 * Defines a Xamarin.Forms content view whose constructor loads its compiled XAML, plus a nested
 * helper whose LoadDataTemplate builds one loan item view per call.
 */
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
            // Builds the layout in code (LoanSampleView.Layout); the loan rows are SampleLoanItemView.
            InitializeComponent();
        }

        private sealed class SampleLoanTemplate
        {
            internal object[] parentValues;
            internal LoanSampleView root;

            /// <summary>
            /// Returns a new SampleLoanItemView on every call, without reading parentValues or
            /// root.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return new SampleLoanItemView();
            }
        }
    }

}
