/*
 * Builds display view models for one account's transactions, filling in names and images from the
 * category, account and recurring lists passed in. GetTransactionViewModels starts
 * PopulateTransactionsList for each transaction and waits for all of them. Each call does its work
 * synchronously and adds its result to a shared ConcurrentBag, so the returned sequence does not
 * follow the input order.
 */
using Obleza.Contracts.Enums;
using Obleza.Converters;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obleza.Helpers
{
    public class TransactionsHelper
    {
        public static async Task<IEnumerable<TransactionItemViewModel>> GetTransactionViewModels(int accountId, IEnumerable<TransactionItem> transactions, IEnumerable<CategoryItem> categories, IEnumerable<RecurringItem> recurrings, IEnumerable<AccountItem> accounts)
        {
            var transactionsList = new ConcurrentBag<TransactionItemViewModel>();

            await Task.WhenAll(transactions.Select(transaction => PopulateTransactionsList(accountId, transactionsList, transaction, categories, recurrings, accounts)));

            return transactionsList;
        }

        private static Task PopulateTransactionsList(int accountId, ConcurrentBag<TransactionItemViewModel> transactionsList, TransactionItem transaction, IEnumerable<CategoryItem> categories, IEnumerable<RecurringItem> recurrings, IEnumerable<AccountItem> accounts)
        {
            ImageSource categoryImage = null;
            var categoryName = string.Empty;
            var parentCategoryName = string.Empty;
            int? parentCategoryId = null;
            // Expense is the default type when no category, account or recurring link supplies
            // one, or when the category ID matches nothing in the list.
            var transactionType = TransactionType.Expense;
            var destinationAccountName = string.Empty;
            var isIncomeTransfer = false;
            var loanName = string.Empty;

            // Links are checked in this order: category, then accounts, then recurring item. A
            // transaction with a category is therefore never shown as a transfer or a loan.
            if (transaction.CategoryId != null)
            {
                var converter = new CategoryImageIndexToImageSourceConverter();
                var category = categories.FirstOrDefault(c => c.Id == transaction.CategoryId);
                CategoryItem parentCategory = null;

                // A category ID that is missing from the list leaves the name empty and the image
                // null.
                if (category != null)
                {
                    categoryImage = (ImageSource)converter.Convert(category.ImageIndex, typeof(int), null, CultureInfo.CurrentCulture);
                    categoryName = category.Name;
                    transactionType = category.TransactionType;
                    
                    if (category.ParentCategoryId != null)
                    {
                        parentCategoryId = category.ParentCategoryId.Value;
                        // Only one level of parent is looked up; a missing parent leaves the
                        // parent name empty but keeps parentCategoryId.
                        parentCategory = categories.FirstOrDefault(c => c.Id == parentCategoryId);
                        if (parentCategory != null)
                        {
                            parentCategoryName = parentCategory.Name;
                        }
                    }
                }
            }
            else if (transaction.SourceAccountId != null || transaction.DestinationAccountId != null)
            {
                var id = 0;
                // The other side of the transfer is shown. With accountId 5, source 5 and
                // destination 8 give account 8 as an outgoing transfer; source 8 and destination 5
                // give account 8 as an incoming one.
                if (transaction.SourceAccountId == accountId)
                {
                    // This branch expects the other side's ID to be set and that account to be
                    // present in accounts, because Value and account.Name are read without checks.
                    id = transaction.DestinationAccountId.Value;
                    isIncomeTransfer = false;
                }
                else
                {
                    id = transaction.SourceAccountId.Value;
                    isIncomeTransfer = true;
                }

                var account = accounts.FirstOrDefault(a => a.Id == id);
                destinationAccountName = account.Name;
                var converter = new AccountImageIndexToImageSourceConverter();
                transactionType = TransactionType.Transfer;
                categoryImage = (ImageSource)converter.Convert(account.ImageIndex, typeof(int), null, CultureInfo.CurrentCulture);
            }
            else if (transaction.RecurringId != null)
            {
                var loan = recurrings.FirstOrDefault(r => r.Id == transaction.RecurringId.Value);
                if (loan != null)
                {
                    loanName = loan.LoanName;
                }

                // The loan name stays empty if the recurring item is not found, but the type is
                // still set from IsAmortization.
                transactionType = transaction.IsAmortization ? TransactionType.LoanAmortization : TransactionType.Loan;
            }

            // IsFuture compares only the date part, so a transaction later today does not count as
            // future; DestinationAccountName holds the other account's name for incoming transfers
            // too.
            var transactionVm = new TransactionItemViewModel()
            {
                Id = transaction.Id,
                IsDeleted = transaction.IsDeleted,
                IsSynced = transaction.IsSynced,
                CategoryId = transaction.CategoryId,
                Remarks = transaction.Remarks,
                CategoryImage = categoryImage,
                CategoryName = categoryName,
                ParentCategoryName = parentCategoryName,
                ParentCategoryId = parentCategoryId,
                TransactionType = transactionType,
                Date = transaction.Date,
                IsFuture = transaction.Date.Date > DateTime.Today ? true : false,
                Amount = transaction.Amount,
                IsAmortization = transaction.IsAmortization,
                DestinationAccountId = transaction.DestinationAccountId,
                DestinationAccountName = destinationAccountName,
                IsIncomeTransfer = isIncomeTransfer,
                LoanName = loanName,
                RecurringId = transaction.RecurringId
            };

            transactionsList.Add(transactionVm);

            // Returns an already completed task, so Task.WhenAll in GetTransactionViewModels waits
            // on no real asynchronous work.
            return Task.FromResult(true);
        }
    }
}
