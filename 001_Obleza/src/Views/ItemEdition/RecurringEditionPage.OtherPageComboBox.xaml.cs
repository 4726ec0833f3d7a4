/*
 * Reacts when the closed-item picker's dropdown closes with an item chosen. It dismisses the popup
 * grid, then hands off to the page's view model: it adds an exclusion when any new or existing
 * exclusions are present, and otherwise saves the edition.
 */
#pragma warning disable IDE0022 // Usar cuerpo de expresión para los métodos

using Obleza.Helpers;
using Obleza.Logic.Common;
using Obleza.ViewModels.Common;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurringEditionPage : InitializableContentPage
    {
        public RecurringEditionPage()
            : base()
        {
        }

        protected async void OnClosedItemPickerOpenedStateAffected(object sender, Syncfusion.XForms.ComboBox.StateChangedEventArgs e)
        {
            var viewModel = this.BindingContext as RecurringEditionViewModel;

            // Acts only on the Open-to-Normal transition with a closed item set, so a
            // Normal-to-Normal change does nothing.
            if (viewModel.ClosedItem != null && e.ChangedStatus == InputViewStatus.Normal
                && e.OldValue.ToString().Equals("Open") && e.NewValue.ToString().Equals("Normal"))
            {
                // The popup is dismissed and awaited before either command runs.
                await this.PopupGridView.DismissAsync();

                if (viewModel.NewExclusions.Count != 0 || viewModel.ExcludedItems.Count != 0)
                {
                    if (viewModel.AddExclusionCommand.CanExecute(null))
                    {
                        viewModel.AddExclusionCommand.Execute(null);
                    }
                }
                else
                {
                    if (viewModel.SaveEditionCommand.CanExecute(null))
                    {
                        viewModel.SaveEditionCommand.Execute(null);
                    }
                }
            }
        }
    }
}
