/*
 * Maps a TransactionType to a themed colour resource named by its type plus Suffix; both loan
 * kinds share Loan, and All, null or other values fall back to NormalTextColor.
 */
using System;
using System.Globalization;
using Obleza.Contracts.Enums;
using Xamarin.Forms;

namespace Obleza.Converters
{
    public class TransactionTypeToColorConverter : IValueConverter
    {
        /// <summary>
        /// TransactionTypeToTextColorConverter overrides this, so one switch serves both colour
        /// families; for example, Expense gives ExpenseColor here and ExpenseTextColor there.
        /// </summary>
        protected virtual string Suffix => "Color";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The nullable cast turns other values into null, which reaches default.
            switch (value as TransactionType?)
            {
                case TransactionType.Income:
                    return ColorResource.Get("Income" + Suffix);
                case TransactionType.Expense:
                    return ColorResource.Get("Expense" + Suffix);
                case TransactionType.Transfer:
                    return ColorResource.Get("Transfer" + Suffix);
                case TransactionType.Loan:
                case TransactionType.LoanAmortization:
                    return ColorResource.Get("Loan" + Suffix);
                default:
                    return ColorResource.Get("NormalTextColor");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
