/*
 * Wraps a transaction view model for export, adding an account name and deriving two display
 * strings from the transaction type. The constructor negates the amount of every non-income
 * transaction, so an expense of 25.0 is exported as -25.0. ExportDetails and TransactionTypeString
 * both return an empty string when no transaction is set.
 */
using Obleza.Contracts.Enums;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;

namespace Obleza.Helpers
{
    public class ExportItem
    {
        public ExportItem(TransactionItemViewModel transaction)
        {

            Transaction = transaction;
            // The sign change is written to the Amount of the view model passed in, and a null
            // transaction skips it.
            if(Transaction != null && Transaction.TransactionType != TransactionType.Income)
            {
                Transaction.Amount *= -1.0;
            }
        }

        public string AccountName { get; set; }

        public TransactionItemViewModel Transaction { get; set; }

        public string ExportDetails
        {
            get
            {
                var exportDetail = string.Empty;
                if(Transaction != null)
                {
                    // Loans show the loan name and transfers the destination account; every other
                    // type, LoanAmortization included, shows the category path.
                    if (Transaction.TransactionType == TransactionType.Loan)
                    {
                        exportDetail = Transaction.LoanName;
                    }
                    else if (Transaction.TransactionType == TransactionType.Transfer)
                    {
                        exportDetail = $"{AppResources.TransferToString} {Transaction.DestinationAccountName}";
                    }
                    else
                    {
                        if (Transaction.ParentCategoryId is not null)
                        {
                            // With a parent set, e.g. parent Food and category Groceries, the
                            // result is "Food : Groceries"; without one it is just the category
                            // name.
                            exportDetail = $"{Transaction.ParentCategoryName} : ";
                        }
                        exportDetail += Transaction.CategoryName;
                    }
                }
                return exportDetail;
            }
        }

        public string TransactionTypeString
        {
            get
            {
                var transactionString = string.Empty;
                if(Transaction != null)
                {
                    switch (Transaction.TransactionType)
                    {
                        case TransactionType.Income:
                            transactionString = AppResources.IncomeString;
                            break;
                        case TransactionType.Expense:
                            transactionString = AppResources.ExpenseString;
                            break;
                        case TransactionType.Transfer:
                            transactionString = AppResources.TransferString;
                            break;
                        case TransactionType.Loan:
                            transactionString = AppResources.LoanString;
                            break;
                        // Amortization entries get the same label as loans, so the exported type
                        // text does not tell them apart.
                        case TransactionType.LoanAmortization:
                            transactionString = AppResources.LoanString;
                            break;
                        // Any other enum value leaves the empty string.
                        default:
                            break;
                    }
                }
                return transactionString;

            }
        }
    }
}
