/*
 * Code-behind for a compiled-XAML view that passes each DatePicker reporting a new date to
 * ScreenHelper.InvalidateMeasure.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveDateSelectorView : ContentView
    {
        public ActiveDateSelectorView()
        {
            InitializeComponent();
        }

        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is attached to anything
            // but a DatePicker.
            ScreenHelper.InvalidateMeasure((DatePicker)sender);
        }
    }
}
