/*
 * Builds account view models from stored accounts and can also fill in balance, forecast and
 * warning figures from the database service. GetAccountViewModels starts one
 * PopulateAccountViewModels task per account, and each task adds its result to a shared
 * ConcurrentBag. When amounts are requested, the current balance is worked out first. It then
 * feeds the forecast together with this month's recurring items and budgets. Finally, the month's
 * balance evolution is passed to SetIsEnoughBalance, which flags each recurring item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Converters;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;

namespace Obleza.Helpers.ModelHelpers
{
	public class AccountsHelper
	{
		private static AccountImageIndexToImageSourceConverter _imageConverter;
		public static AccountImageIndexToImageSourceConverter ImageConverter => _imageConverter ?? new AccountImageIndexToImageSourceConverter();

		/// <summary>
		/// All accounts are processed at once. A ConcurrentBag guarantees no ordering, so callers
		/// must not rely on the returned view models following the input order.
		/// </summary>
		public static async Task<IEnumerable<AccountItemViewModel>> GetAccountViewModels(IEnumerable<AccountItem> accounts, bool populateAmounts)
		{
			var accountsList = new ConcurrentBag<AccountItemViewModel>();

			await Task.WhenAll(accounts.Select(account => PopulateAccountViewModels(accountsList, account, populateAmounts)));

			return accountsList;
		}

		/// <summary>
		/// Maps only the basic fields. Unlike PopulateAccountViewModels, it sets no CreditLimit and
		/// computes no balances.
		/// </summary>
		public static AccountItemViewModel GetAccountViewModel(AccountItem account)
		{
			var accountVM = new AccountItemViewModel()
			{
				Id = account.Id,
				IsSynced = account.IsSynced,
				Name = account.Name,
				Image = (ImageSource)ImageConverter.Convert(account.ImageIndex, typeof(int), null, CultureInfo.CurrentCulture),
				AccountType = account.AccountType,
				Reconcile = account.Reconcile,
				IsDefault = account.IsDefault,
			};

			return accountVM;
		}

		public static async Task PopulateAccountViewModels(ConcurrentBag<AccountItemViewModel> accountsList, AccountItem account, bool populateAmounts)
		{
			var accountVM = new AccountItemViewModel()
			{
				Id = account.Id,
				IsSynced = account.IsSynced,
				Name = account.Name,
				Image = (ImageSource)ImageConverter.Convert(account.ImageIndex, typeof(int), null, CultureInfo.CurrentCulture),
				AccountType = account.AccountType,
				CreditLimit = account.CreditLimit,
				Reconcile = account.Reconcile,
				IsDefault = account.IsDefault
			};

			// With populateAmounts false, the balance, forecast and warning properties keep their
			// defaults.
			if (populateAmounts)
			{
				double totalIncome = await GlobalData.DatabaseService.GetAccountTotal(account.Id, TransactionType.Income);
				double totalExpense = await GlobalData.DatabaseService.GetAccountTotal(account.Id, TransactionType.Expense);

				// Example: InitialBalance 100, income 50 and expense 30 give a current balance of
				// 120.
				accountVM.CurrentBalance = account.InitialBalance + totalIncome - totalExpense;

				var categories = await GlobalData.DatabaseService.GetCategories(true, account.Id);
				var categoryVMs = CategoriesHelper.GetCategoryViewModels(categories);

				var monthRecurrings = await RecurringsHelper.GetMonthRecurringViewModels(account.Id, DateTime.Today, false, categoryVMs);

				var budgets =  await GlobalData.DatabaseService.GetBudgets(account.Id);
				var budgetVMs = await BudgetsHelper.GetBudgetsToDateViewModels(budgets, categories, DateTime.Today);

				// Adds up each budget's remaining amount for today's month. This sum is then taken
				// off the forecast, so budget still unspent counts as expected spending.
				var monthPendingBudget = budgetVMs.Sum(b => b.GetMonthRemainingBudget(DateTime.Today));

				double accountForecast = await GlobalData.DatabaseService.GetAccountForecast(account.Id, accountVM.CurrentBalance, monthRecurrings);
				accountVM.ForecastBalance = accountForecast - monthPendingBudget;
				// The credit limit extends what can be spent. For example, limit 1000 with balance
				// -200 gives 800 available.
				accountVM.AvailableBalance = accountVM.CreditLimit + accountVM.CurrentBalance;

				var todayDate = DateTime.Today;
				// The range runs from midnight on the 1st to 23:59:59 on the month's last day, so
				// the last day is included.
				var startDate = new DateTime(todayDate.Year, todayDate.Month, 1, 0, 0, 0);
				var endDate = new DateTime(todayDate.Year, todayDate.Month, DateTime.DaysInMonth(todayDate.Year, todayDate.Month), 23, 59, 59);

				var evolution = await GlobalData.DatabaseService.GetBalanceEvolution(startDate, endDate, account.Id, monthRecurrings);

				// Make sure no recurring has insufficient balance for the account
				await Task.WhenAll(monthRecurrings.Select(recurring => SetIsEnoughBalance(recurring, account, evolution)));

				// These flags depend on SetIsEnoughBalance having run for every recurring item,
				// which is why the WhenAll above is awaited first.
				accountVM.IsAnyNotEnough = monthRecurrings.Any(r => !r.IsEnoughBalance);
				accountVM.IsAnyOverdue = monthRecurrings.Any(r => r.IsOverdue);
				// The account is marked not synced if either the database reports unsynced balance
				// data or the account itself is unsynced.
				accountVM.IsBalanceNotSynced = (await GlobalData.DatabaseService.GetIsBalanceNotSynced(account.Id)) || !account.IsSynced;
			}

			accountsList.Add(accountVM);
		}

		private static async Task SetIsEnoughBalance(RecurringItemViewModel recurring, AccountItem account, Dictionary<DateTime, double> evolution)
		{
			await Task.Run(() =>
			{
				// The lookup matches on calendar date only. If no entry matches, FirstOrDefault
				// returns a default pair whose Value is 0, so the item counts as covered.
				var accountEvolution = evolution.FirstOrDefault(r => r.Key.Date == recurring.Date.Date);
				var balanceValue = accountEvolution.Value;
				// Because && binds tighter than ||, the credit-card check is a single alternative.
				// For example, a limit of 500 covers a balance of -300 (500 > 300) but not -600,
				// unless the item is paid or is income.
				recurring.IsEnoughBalance = recurring.IsPaid || recurring.TransactionType == TransactionType.Income || balanceValue >= 0 ||
				                            account.AccountType == AccountType.CreditCard && account.CreditLimit > -1 * balanceValue;
			});
		}
	}
}
