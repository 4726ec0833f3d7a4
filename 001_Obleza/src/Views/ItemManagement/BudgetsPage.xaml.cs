/*
 * Budgets page whose item template comes from a nested template object that is given the page as
 * its parent value.
 */
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class BudgetsPage : InitializableContentPage
    {
        public BudgetsPage()
        {
            InitializeComponent();
        }

        private object LoadDataTemplate()
        {
            // Each call builds a new template object.
            return new BudgetItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private sealed partial class BudgetItemTemplate
        {
            internal object[] parentValues;
        }
    }
}
