/*
 * Lets the user choose a category for a recurring item through a modal picker. Tapping the
 * category row calls SelectCategory, which first checks that the view model's select command can
 * run. It then builds a picker with a completion source, pushes it, and hands the source's task to
 * ItemSelectedCommand.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Models;
using Obleza.Helpers;
using Obleza.Resources.Styles;
using Obleza.Services.Crashes;
using Obleza.Services.Logging;
using Obleza.Services.Navigation;
using Obleza.Services.Syncing;
using Obleza.Services.UserSession;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.Pickers;
using Obleza.Views.DataDisplay;
using Shiny;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurringEditionPage : InitializableContentPage
    {
        public RecurringEditionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Category Row Tapped
        /// </summary>
        protected void OnTapCategoryRow(object sender, EventArgs e)
        {
            // SelectCategory is async void, so this handler returns at its first await and any
            // exception is not returned to the caller.
            SelectCategory();
        }

        /// <summary>
        /// Select Category
        /// </summary>
        private async void SelectCategory()
        {
            if (ViewModel.SelectCategoryCommand.CanExecute(null))
            {
                // The picker is given this source so it can report the chosen category back to
                // this page.
                var taskCompletion = new TaskCompletionSource<CategoryItemViewModel>();

                var selectTransactionModal = new SelectCategoryModalPage
                {
                    Title = BusyVM.GetString("global_selecttransaction_title"),
                    ViewModel = ViewModel.CurrentHousehold == null
                        ? new AllCategoriesPickerViewModel()
                        : new CategoriesPickerViewModel(ViewModel.CurrentHousehold.HouseholdId)
                };
                selectTransactionModal.ViewModel.Initialize(new PageParam
                {
                    Parameters = null,
                    SelectedItems = ViewModel.Category?.AsArray(),
                    TaskCompletionParam = new TaskCompletionSourceParam
                    {
                        SourceType = TaskCompletionSourceType.ItemPicker,
                        TaskCompletionSource = taskCompletion
                    }
                });

                _ = await NavigationStack.Current.PushInitializedAsync(selectTransactionModal);
                // The task itself is passed, not its result, so the command can react whenever the
                // picker completes it.
                ViewModel.ItemSelectedCommand.Execute(taskCompletion.Task);

                KeyboardHelper.CloseKeyboard();
            }
        }
    }
}
