/*
 * Loads the reminder-type recurring items of the selected account, turns them into view models and
 * groups them by frequency for display. LoadData fetches categories and recurrings from
 * GlobalData.DatabaseService, drops completed reminders unless ShowCompleted is set, then fills
 * Recurrings and sets flags for the legend and the empty state. Initialize subscribes this object
 * to its own PropertyChanged, and Finalize removes that handler before the base runs. While
 * subscribed, toggling ShowCompleted reloads the list.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Helpers.ModelHelpers;
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Base;

namespace Obleza.ViewModels.ItemManagement
{
    public class RecurringsViewModel : ItemsViewModelBase
    {
        #region Fields

        /// <summary>
        /// Each group pairs one BillFrequency key with its reminders, and the groups are sorted by
        /// that key in ascending order.
        /// </summary>
        private ObservableRangeCollection<Grouping<BillFrequency, RecurringItemViewModel>> _recurrings;
        private bool _isAnyIncome;
        private bool _isAnyExpense;
        private bool _isAnySyncPending;
        private bool _isLegendVisible;
        private bool _showCompleted;

        #endregion Fields

        #region Methods

        public RecurringsViewModel()
        {
            // Sets the inherited _itemType field so the base class treats these items as
            // Recurring.
            _itemType = ItemType.Recurring;
        }

        protected override string PageName => nameof(Recurrings);

        public override bool ConsiderNavBar => true;

        #endregion Methods

        #region Properties

        public ObservableRangeCollection<Grouping<BillFrequency, RecurringItemViewModel>> Recurrings
        {
            get
            {
                return _recurrings;
            }
            set
            {
                SetProperty(ref _recurrings, value);
            }
        }

        public bool IsAnyIncome
        {
            get
            {
                return _isAnyIncome;
            }
            set
            {
                SetProperty(ref _isAnyIncome, value);
            }
        }

        public bool IsAnyExpense
        {
            get
            {
                return _isAnyExpense;
            }
            set
            {
                SetProperty(ref _isAnyExpense, value);
            }
        }

        public bool IsAnySyncPending
        {
            get
            {
                return _isAnySyncPending;
            }
            set
            {
                SetProperty(ref _isAnySyncPending, value);
            }
        }



        public bool IsLegendVisible
        {
            get
            {
                return _isLegendVisible;
            }
            set
            {
                SetProperty(ref _isLegendVisible, value);
            }
        }

        public bool ShowCompleted
        {
            get
            {
                return _showCompleted;
            }
            set
            {
                SetProperty(ref _showCompleted, value);
            }
        }

        #endregion Properties

        /// <summary>
        /// Filters to Reminder items, groups them by Frequency and sorts the groups by key on a
        /// thread-pool thread. The collection is reassigned inside the lambda and read only after
        /// the await, so the sorted result is returned. Empty input gives an empty collection.
        /// </summary>
        private async Task<ObservableRangeCollection<Grouping<BillFrequency, RecurringItemViewModel>>> GetRecurringGroups(IEnumerable<RecurringItemViewModel> recurrings)
        {
            var recurringGroups = new ObservableRangeCollection<Grouping<BillFrequency, RecurringItemViewModel>>();
            await Task.Run(() =>
            {
                var frequencyGroups = recurrings
                                .Where(r => r.RecurringType ==  RecurringType.Reminder)
                                .GroupBy(recurring => recurring.Frequency)
                                .Select(recurringGroup => new Grouping<BillFrequency, RecurringItemViewModel>(recurringGroup.Key, recurringGroup));


                recurringGroups = new ObservableRangeCollection<Grouping<BillFrequency, RecurringItemViewModel>>(frequencyGroups.OrderBy(s => s.Key));
            });

            return recurringGroups;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // Subscribes only after the base initialization has finished.
            PropertyChanged += RecurringsViewModel_PropertyChanged;
        }

        public async override Task Finalize()
        {
            // Unsubscribes before base finalization, so a later ShowCompleted change no longer
            // starts a reload.
            PropertyChanged -= RecurringsViewModel_PropertyChanged;
            await base.Finalize();
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // With no account selected, only the legend is hidden. Recurrings and IsItemsEmpty
            // keep whatever values they had before.
            if (GlobalData.AccountSelector.Account != null)
            {
                var categories = await GlobalData.DatabaseService.GetCategories(false, GlobalData.AccountSelector.Account.Id);
                // The Reminder filter is applied to the stored recurrings before any view models
                // are built. The account's categories are passed in alongside.
                IEnumerable<RecurringItemViewModel> recurringsVM = await (await GlobalData.DatabaseService.GetRecurrings(GlobalData.AccountSelector.Account.Id))
                                                                        .Where(r => r.RecurringType == RecurringType.Reminder)
                                                                        .GetRecurringViewModels(categories);
                // A completed reminder is kept only when ShowCompleted is true. For example, with
                // ShowCompleted false the test is !true || false, which is false, so the reminder
                // is dropped. The Where is deferred, so each Any and Count below enumerates it
                // again.
                recurringsVM = recurringsVM.Where(r => !r.IsReminderCompleted || ShowCompleted);

                Recurrings = await GetRecurringGroups(recurringsVM);

                IsAnyIncome = recurringsVM != null ? recurringsVM.Any(t => t.TransactionType ==  TransactionType.Income) : false;
                IsAnyExpense = recurringsVM != null ? recurringsVM.Any(t => t.TransactionType == TransactionType.Expense) : false;
                IsAnySyncPending = recurringsVM != null ? recurringsVM.Any(t => !t.IsSynced) : false;
                // The legend appears if any one flag holds. For example, a list of synced income
                // reminders gives IsAnyIncome true and a visible legend.
                IsLegendVisible = IsAnySyncPending || IsAnyIncome || IsAnyExpense;
                IsItemsEmpty = recurringsVM == null || recurringsVM.Count() == 0;
            }
            else
            {
                IsLegendVisible = false;
            }
        }

        /// <summary>
        /// Reloads so the completed filter in LoadData picks up the new ShowCompleted value. Other
        /// property changes, including those that LoadData itself raises, are ignored, so a reload
        /// does not trigger another reload.
        /// </summary>
        private async void RecurringsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowCompleted))
            {
                await LoadData();
            }
        }
    }
}
