/*
 * Shows the loans of the selected account, hiding completed loans unless ShowCompleted is set.
 * While the loans pack is not owned, it also builds two illustrative sample loans and looks up the
 * pack price. Initialize subscribes the view model to its own PropertyChanged, and Finalize
 * removes that subscription, so between the two a change to ShowCompleted reruns LoadData.
 * LoadData also sets the sync-pending and legend flags and IsItemsEmpty from the filtered list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.ItemManagement
{
    public class LoansViewModel : ItemsViewModelBase
    {
        private bool _isAnySyncPending;
        private bool _isLegendVisible;
        /// <summary>
        /// Changing this reloads the list through the PropertyChanged handler.
        /// </summary>
        private bool _showCompleted;
        /// <summary>
        /// Only filled while the loans pack is not purchased.
        /// </summary>
        private ObservableRangeCollection<RecurringItemViewModel> _sampleLoans;

        protected override string PageName => "Loans";

        public override bool ConsiderNavBar => true;
        public LoansViewModel()
        {
            _itemType = ItemType.Loan;
        }

        public ObservableRangeCollection<RecurringItemViewModel> SampleLoans
        {
            get => _sampleLoans;
            set => SetProperty(ref _sampleLoans, value);
        }

        public bool IsAnySyncPending 
        { 
            get => _isAnySyncPending; 
            set => SetProperty(ref _isAnySyncPending, value); 
        }

        public bool IsLegendVisible 
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        public bool ShowCompleted
        {
            get => _showCompleted;
            set => SetProperty(ref _showCompleted, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Pairs with the removal in Finalize, so ShowCompleted only reloads data while the
            // view model is initialized.
            PropertyChanged += LoansViewModel_PropertyChanged;
        }

        public override async Task Finalize()
        {
            PropertyChanged -= LoansViewModel_PropertyChanged;
            await base.Finalize();
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // Add some sample rows
            if (!IsLoansPackPurchased)
            {
                SampleLoans = await GetSampleLoans();
                PackPrice = GlobalData.GetItemPrice(InAppPurchaseItem.Loans);
            }

            // With no selected account, the items, sync flags and IsItemsEmpty are left untouched
            // here.
            if (GlobalData.AccountSelector.Account != null)
            {
                var items = await RecurringsHelper.GetLoanViewModels(await GlobalData.DatabaseService.GetLoans(GlobalData.AccountSelector.Account.Id));

                // A loan is kept when it is not completed, or when ShowCompleted is true.
                items = items.Where(l => !l.IsCompleted || ShowCompleted);

                Items = new ObservableRangeCollection<IItemDisplayBase>(items);

                IsAnySyncPending = items != null && items.Any(t => !t.IsSynced);
                IsLegendVisible = IsAnySyncPending;
                // True when no loan passes the filter, including when the account has loans but
                // all are completed and hidden.
                IsItemsEmpty = items == null || items.Count() == 0;
            }
        }

        /// <summary>
        /// Matches the property name as a literal string, so any other property change is ignored.
        /// </summary>
        private async void LoansViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowCompleted")
            {
                await LoadData();
            }
        }

        private async Task<ObservableRangeCollection<RecurringItemViewModel>> GetSampleLoans()
        {
            ObservableRangeCollection<RecurringItemViewModel> items = new ObservableRangeCollection<RecurringItemViewModel>();
            
            // The sample monthly loan starts on the first of the month seven months back, matching
            // its seven payments done.
            var startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-7);

            // Add monthly loan
            var monthlyLoan = await RecurringsHelper.GetLoanViewModel(new RecurringItem
                {
                    Frequency = BillFrequency.Monthly,
                    LoanName = AppResources.LoanString,
                    InitialDate = startDate,
                    LoanAmount = 3000,
                    NumberOfPayments = 24,
                    Rate = 5.50
                });
            
            // For 24 payments with 7 done, 17 remain, the amounts are multiples of the estimated
            // installment, and progress is 7/24 × 100 ≈ 29.17 with the text "7 / 24".
            monthlyLoan.LoanPendingAmount = monthlyLoan.EstimatedAmount * 17;
            monthlyLoan.PaidAmount = monthlyLoan.EstimatedAmount * 7;
            monthlyLoan.PaymentsDone = 7;
            monthlyLoan.Progress = ((double)monthlyLoan.PaymentsDone / monthlyLoan.NumberOfPayments.Value) * 100;
            monthlyLoan.ProgressText = string.Format("{0} / {1}", monthlyLoan.PaymentsDone, monthlyLoan.NumberOfPayments);

            items.Add(monthlyLoan);

            // Add fortnightly loan
            var fortnightlyLoan = await RecurringsHelper.GetLoanViewModel(new RecurringItem
            {
                Frequency = BillFrequency.Fortnightly,
                LoanName = AppResources.LoanString,
                InitialDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-56),
                LoanAmount = 1000,
                NumberOfPayments = 12,
                Rate = 3.99
            });

            // For 12 payments with 8 done, 4 remain, and progress is 8/12 × 100 ≈ 66.67 with the
            // text "8 / 12".
            fortnightlyLoan.LoanPendingAmount = fortnightlyLoan.EstimatedAmount * 4;
            fortnightlyLoan.PaidAmount = fortnightlyLoan.EstimatedAmount * 8;
            fortnightlyLoan.PaymentsDone = 8;
            fortnightlyLoan.Progress = ((double)fortnightlyLoan.PaymentsDone / fortnightlyLoan.NumberOfPayments.Value) * 100;
            fortnightlyLoan.ProgressText = string.Format("{0} / {1}", fortnightlyLoan.PaymentsDone, fortnightlyLoan.NumberOfPayments);

            items.Add(fortnightlyLoan);
            
            return items;
        }
    }
}
