/*
 * Shows one account's detail page: its view model, the current month's balance evolution chart,
 * and the month's transactions and unpaid reminders grouped by day. The account id arrives as a
 * Shell query value, and LoadData rebuilds everything from the database. The pay command hands a
 * reminder to the transaction editor; the exclude command stores a one-date exclusion for the
 * reminder and then reloads.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Serilog;
using Syncfusion.SfChart.XForms;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Detail
{
    /// <summary>
    /// Shell sets SelectedAccountId, as a string, from the route's query value of the same name.
    /// </summary>
    [QueryProperty(nameof(SelectedAccountId), nameof(SelectedAccountId))]
    public class AccountDetailViewModel : ItemsViewModelBase
    {
        private AccountItemViewModel _account;
        private ObservableRangeCollection<ChartDataPoint> _balanceEvolutionSeries;
        private ObservableRangeCollection<Grouping<DateTime, IDateItem>> _dateItems;
        private ICommand _payCommand;
        private ICommand _excludeCommand;

        protected override string PageName => "AccountDetail";

        public override bool ConsiderNavBar => true;

        public AccountDetailViewModel()
        {
            _itemType = ItemType.Transaction;
        }

        public string SelectedAccountId { get; set; }

        public AccountItemViewModel Account
        {
            get => _account;
            set => SetProperty(ref _account, value);
        }

        public ObservableRangeCollection<ChartDataPoint> BalanceEvolutionSeries
        {
            get => _balanceEvolutionSeries;
            set => SetProperty(ref _balanceEvolutionSeries, value);
        }

        public ObservableRangeCollection<Grouping<DateTime, IDateItem>> DateItems
        {
            get => _dateItems;
            set => SetProperty(ref _dateItems, value);
        }

        /// <summary>
        /// Created on first use and then cached, so every read returns the same command.
        /// </summary>
        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand<RecurringItemViewModel>(DoPay));

        public ICommand ExcludeCommand => _excludeCommand ?? (_excludeCommand = new AsyncCommand<RecurringItemViewModel>(DoExclude));

        protected override async Task LoadData()
        {
            await base.LoadData();

            // Back from an editor Shell hands SelectedAccountId over empty: the account shown is reloaded.
            if (!int.TryParse(SelectedAccountId, out int accountId))
            {
                if (Account == null)
                {
                    return;
                }
                accountId = Account.Id;
            }

            try
            {
                // The as cast gives null for a missing or differently typed item, and the page
                // then keeps what it showed before.
                var accountItem = await GlobalData.DatabaseService.GetItemAsync(accountId, ItemType.Account) as AccountItem;
                if (accountItem == null)
                {
                    return;
                }

                Account = (await AccountsHelper.GetAccountViewModels(new[] { accountItem }, true)).FirstOrDefault();

                // The month shown is the current one, the month the balances are computed for.
                var today = DateTime.Today;
                // In a 30-day month the range runs from the 1st at 00:00:00 to the 30th at
                // 23:59:59, so it covers the whole last day.
                var startDate = new DateTime(today.Year, today.Month, 1, 0, 0, 0);
                var endDate = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month), 23, 59, 59);

                var categoryItems = await GlobalData.DatabaseService.GetCategories(true, accountId);
                var recurringItems = await GlobalData.DatabaseService.GetRecurrings(accountId);
                var accounts = await GlobalData.DatabaseService.GetAccounts(true);
                var monthRecurrings = await RecurringsHelper.GetMonthRecurringViewModels(accountId, today, false, CategoriesHelper.GetCategoryViewModels(categoryItems));
                var transactionItems = await GlobalData.DatabaseService.GetTransactions(accountId, startDate, endDate);
                var transactions = await TransactionsHelper.GetTransactionViewModels(accountId, transactionItems, categoryItems, recurringItems, accounts);

                // The evolution is fed the same reminders and transactions that form the day list
                // below.
                var evolution = await GlobalData.DatabaseService.GetBalanceEvolution(startDate, endDate, accountId, monthRecurrings, transactions);
                BalanceEvolutionSeries = (await BalanceHelper.GetMonthBalanceEvolution(today, evolution)).ChartPoints;

                // A paid reminder is left out: its payment is listed as a transaction. Newest day
                // first, as the chart tap expects.
                var dateItems = transactions.Cast<IDateItem>().Concat(monthRecurrings.Where(r => !r.IsPaid)).ToList();
                DateItems = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(dateItems
                    .GroupBy(dateItem => dateItem.Date.Date)
                    .Select(dateItemGroup => new Grouping<DateTime, IDateItem>(dateItemGroup.Key, dateItemGroup))
                    .OrderByDescending(s => s.Key));

                // True when the month has no transactions and every reminder is paid.
                IsItemsEmpty = dateItems.Count == 0;
            }
            catch (Exception ex)
            {
                // When a step throws, the properties already set in this pass stay set, and only
                // the message is logged.
                Log.Error(ex.Message);
            }
        }

        private async Task DoPay(RecurringItemViewModel recurring)
        {
            IsBusy = true;

            // Awaiting the short delay yields once after IsBusy is set.
            await Task.Delay(20);

            // string.Format writes the date and amount with the current culture. For example,
            // reminder 7 with amount 50 gives
            // "TransactionEditionPage?RecurringId=7&SelectedDate=<date>&Amount=50".
            var href = string.Format("{0}?RecurringId={1}&SelectedDate={2}&Amount={3}", "TransactionEditionPage", recurring.Id, recurring.Date, recurring.EstimatedAmount);

            await Shell.Current.GoToAsync(href);
        }

        private async Task DoExclude(RecurringItemViewModel recurring)
        {
            IsBusy = true;

            await Task.Delay(20);

            // The alert returns true for the yes button and false for the no button.
            var answer = await Application.Current.MainPage.DisplayAlert(Resources.AppResources.ExcludeString, Resources.AppResources.ExcludeMessageString, Resources.AppResources.YesString, Resources.AppResources.NoString);

            if (answer)
            {
                // The exclusion covers only this occurrence: its range starts and ends on the
                // reminder's date.
                var exclusion = new RecurringExclusionItem()
                {
                    ExcludedRangeStart = recurring.Date,
                    ExcludedRangeEnd = recurring.Date,
                    ExclusionType = ExclusionType.DateRangeNonRepetitive,
                    RecurringId = recurring.Id,
                    IsSynced = false
                };

                await GlobalData.DatabaseService.AddItemAsync(exclusion);

                // Reloading rebuilds the chart and the day list from the database, now holding the
                // new exclusion.
                await LoadData();
            }

            // Reset after either answer, and after any reload.
            IsBusy = false;
        }
    }
}
