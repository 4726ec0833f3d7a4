/*
 * Builds the loans page from its XAML, then supplies the loans list's item template in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoansPage : InitializableContentPage
    {
        public LoansPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns the named loansCollectionView
            // field.
            loansCollectionView.ItemTemplate = CreateLoanItemTemplate();
        }
    }
}
