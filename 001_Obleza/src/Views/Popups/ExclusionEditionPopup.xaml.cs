/*
 * Shows a popup for editing an exclusion of a recurring item and closes with an
 * EditRecurringExclusionPopupResult. The constructor passes the recurring and exclusion view
 * models to the binding context and validates its range. When the popup opens, Init subscribes to
 * the view model's save-or-cancel event, which dismisses the popup with the view model's result. A
 * light dismiss returns an unsaved result and drops the subscription.
 */
using Serilog;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.Helpers;

namespace Obleza.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExclusionEditionPopup : Popup<EditRecurringExclusionPopupResult>
    {
        /// <summary>
        /// Set only once the popup has opened, and cleared again on light dismiss.
        /// </summary>
        ExclusionEditionViewModel vm = null;

        public ExclusionEditionPopup(RecurringEditionViewModel recurringEditionViewModel, RecurringExclusionItemViewModel exclusionItem)
        {
            Recurring = recurringEditionViewModel;
            Exclusion = exclusionItem;
            InitializeComponent();
            // The binding context exists only after InitializeComponent has loaded the XAML, so
            // this check has to come after that call.
            if (BindingContext is ExclusionEditionViewModel popupVM)
            {
                popupVM.Recurring = recurringEditionViewModel;
                popupVM.Exclusion = exclusionItem;
                popupVM.ValidateProperty(popupVM.IsValidRange, nameof(popupVM.IsValidRange));
            }
        }

        public RecurringEditionViewModel Recurring { get; set; }

        public RecurringExclusionItemViewModel Exclusion { get; set; }

        private async Task Init()
        {
            Log.Information($"[OBLEZA] [Popup] BalancesPage");
            vm = BindingContext as ExclusionEditionViewModel;
            if (vm != null)
            {
                vm.SaveOrCancelEvent += Vm_SaveOrCancelEvent;
                // Copied again before Initialize, so changes made to Recurring or Exclusion after
                // construction still reach the view model.
                vm.Exclusion = Exclusion;
                vm.Recurring = Recurring;
                await vm.Initialize();
            }
            Log.Information($"[OBLEZA] [VIEW] Context Initialized");
        }

        private async void Popup_Opened(object sender, PopupOpenedEventArgs e)
        {
            await Init();
        }

        protected override void LightDismiss()
        {
            base.LightDismiss();
            if (vm != null)
            {
                vm.SaveOrCancelEvent -= Vm_SaveOrCancelEvent;
                vm = null;
            }
        }

        protected override EditRecurringExclusionPopupResult GetLightDismissResult()
        {
            return new EditRecurringExclusionPopupResult
            {
                Saved = false,
            };
        }

        /// <summary>
        /// The popup closes with whatever result the view model raises, whether saved or cancelled.
        /// </summary>
        private void Vm_SaveOrCancelEvent(object sender, EditRecurringExclusionPopupResult result)
        {
            Dismiss(result);
        }
    }
}
