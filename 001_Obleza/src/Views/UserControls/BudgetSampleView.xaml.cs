/*
 * A Xamarin.Forms view that builds its visual tree in the constructor and offers two template
 * loaders. Each loader creates a nested helper, hands it this view as its parent values, and
 * returns what that helper's LoadDataTemplate gives back.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetSampleView : ContentView
    {
        public BudgetSampleView()
        {
            InitializeComponent();
        }

        private object LoadManageBudgetTemplate()
        {
            return new ManageBudgetItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private object LoadVisualizeBudgetTemplate()
        {
            return new VisualizeBudgetItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private sealed partial class ManageBudgetItemTemplate
        {
            /// <summary>
            /// The loader fills this with one element, the owning view, before calling
            /// LoadDataTemplate.
            /// </summary>
            internal object[] parentValues;
        }

        private sealed partial class VisualizeBudgetItemTemplate
        {
            internal object[] parentValues;
        }
    }
}
