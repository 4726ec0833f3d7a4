/*
 * Builds the control's content in code as a vertical stack of a sample-loans list, a price label
 * and a purchase button, each bound by property name to view-model members on whatever
 * BindingContext the view receives.
 */
using Obleza.ViewModels.ItemManagement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanSampleView : ContentView
    {
        private void BuildLayout()
        {
            var purchaseButton = new Button();
            // nameof only checks the name against LoansViewModel; at runtime the path is looked up
            // on the current BindingContext.
            purchaseButton.SetBinding(Button.CommandProperty, nameof(LoansViewModel.PurchaseLoansCommand));

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, nameof(LoansViewModel.PackPrice));

            var sampleLoansView = new CollectionView();
            sampleLoansView.SetBinding(ItemsView.ItemsSourceProperty, nameof(LoansViewModel.SampleLoans));

            // Assigning Content replaces any earlier layout; children stack top to bottom in
            // listed order.
            Content = new StackLayout
            {
                Children =
                {
                    sampleLoansView,
                    priceLabel,
                    purchaseButton
                }
            };
        }
    }
}
