/*
 * Shows one transaction's details as a Xamarin.Forms view built from its XAML, with category,
 * loan, transfer, comment and amount sections held in named fields.
 */
#pragma warning disable RCS1036
namespace Obleza.Views.UserControls
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class DetailTransactionItemView : ContentView
    {
        public DetailTransactionItemView()
        {
            // Must run before any named field is used, since those fields stay unset until the
            // XAML is loaded.
            InitializeComponent();
        }

        private void __InitComponentRuntime()
        {
        
            // Has to come first: the FindByName lookups below search the element tree this load
            // builds.
            this.LoadFromXaml(typeof(DetailTransactionItemView));
            categoryLayout = this.FindByName<StackLayout>("categoryLayout");
            categoryNameLayout = this.FindByName<StackLayout>("categoryNameLayout");
            categoryNameLabel = this.FindByName<Label>("categoryNameLabel");
            loanLayout = this.FindByName<StackLayout>("loanLayout");
            transferLayout = this.FindByName<StackLayout>("transferLayout");
            commentsLabel = this.FindByName<Label>("commentsLabel");
            amountLayout = this.FindByName<StackLayout>("amountLayout");
        }
    }
}
#pragma warning restore RCS1036
