/*
 * Computes loan figures from a RecurringItem: the amount of each payment and the date of the next
 * payment. Both methods do their arithmetic inside Task.Run and return the result once it
 * finishes. The payment amount uses the annuity formula with a monthly rate, treats every month as
 * 30 days, and converts each payment period to days through GetFrequencyDays.
 */
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Enums;
using Obleza.Models;
using System;
using System.Threading.Tasks;

namespace Obleza.Helpers
{
    public static class LoansHelper
    {
        public async static Task<double> CalculateLoanAmountAsync(RecurringItem loan, double currentAmortization)
        {
            var periodAmount = 0d;
            var amount = 0d;
            var amountToReturn = 0d;

            await Task.Run(() =>
            {
                // Rate is read as a yearly percentage; a zero or negative rate falls through to
                // straight division of the remaining amount.
                if (loan.Rate > 0)
                {
                    var frequencyDays = GetFrequencyDays(loan);
                    // Amounts already amortized are subtracted first, so the payment covers only
                    // the remainder.
                    var loanAmountTemp = loan.LoanAmount - currentAmortization;
                    var interest = loan.Rate / 100 / 12;
                    // Converts the whole payment span into 30-day months: 12 monthly payments give
                    // 12, and 12 weekly payments give 2.8.
                    var totalPaymentDays = ((frequencyDays * loan.NumberOfPayments.Value) / 30d);
                    // This is the monthly annuity payment. With 1000 remaining, a Rate of 12 and
                    // 12 monthly payments, interest is 0.01 and amount is 1000 × 0.01 × 1.01^12 /
                    // (1.01^12 − 1), about 88.85.
                    amount = loanAmountTemp * ((interest * Math.Pow(1 + interest, totalPaymentDays)) / (Math.Pow(1 + interest, totalPaymentDays) - 1));
                    // Scales the monthly payment to the payment period. Because frequencyDays is a
                    // double, a weekly loan gives 7/30 of the monthly amount rather than zero.
                    periodAmount = amount * (frequencyDays / 30);
                    amountToReturn = Math.Round(periodAmount, 2);
                }
                else
                {
                    // Without interest, 1000 remaining over 4 payments gives 250; NumberOfPayments
                    // must have a value in both branches.
                    amountToReturn = Math.Round((loan.LoanAmount - currentAmortization) / loan.NumberOfPayments.Value, 2);
                }
            });

            return amountToReturn;
        }

        public async static Task<DateTime> GetNextPaymentAsync(RecurringItem loan)
        {
            DateTime now = DateTime.Now;
            var date = now;
            var nextDate = now;

            await Task.Run(() =>
            {
                if (loan.Frequency == BillFrequency.Weekly
                || loan.Frequency == BillFrequency.Fortnightly 
                || loan.Frequency == BillFrequency.Custom)
                {
                    // Custom periods use FrequencyDays; otherwise weekly is 7 days and fortnightly
                    // is 14.
                    var daysDelay = loan.Frequency == BillFrequency.Custom ? loan.FrequencyDays : (loan.Frequency == BillFrequency.Weekly ? 7 : 14);

                    var nextPaymentDate = loan.InitialDate;
                    // Steps forward from InitialDate by whole periods until it reaches today.
                    while (nextPaymentDate.Date < date.Date)
                    {
                        // For a weekly loan that started 10 days ago, the first step gives 3 days
                        // ago and the next gives 4 days from now, which is returned. An
                        // InitialDate of today or later is returned unchanged, keeping its time of
                        // day.
                        nextPaymentDate = nextPaymentDate.AddDays(daysDelay);
                    }

                    nextDate = nextPaymentDate;
                }
                else
                {
                    var monthDelay = 0;
                    if (loan.Frequency == BillFrequency.Monthly)
                    {
                        monthDelay = 1;
                    }
                    else if (loan.Frequency == BillFrequency.Bimonthly)
                    {
                        monthDelay = 2;
                    }
                    else if (loan.Frequency == BillFrequency.Quarterly)
                    {
                        monthDelay = 3;
                    }
                    else if (loan.Frequency == BillFrequency.Semiannual)
                    {
                        monthDelay = 6;
                    }
                    else if (loan.Frequency == BillFrequency.Annual)
                    {
                        monthDelay = 12;
                    }

                    // Payments are counted from the initial date, and AddMonths clamps the day for
                    // short months, e.g. day 31 becomes 30 in April.
                    nextDate = loan.InitialDate.Date;
                    var periods = 0;

                    // Calculates next date based on frequency
                    while (nextDate < DateTime.Today)
                    {
                        periods++;
                        // Each step is recomputed from InitialDate rather than from the last
                        // result. A start on day 31 that is clamped in a shorter month therefore
                        // returns to day 31 in the next month that has one.
                        nextDate = loan.InitialDate.Date.AddMonths(monthDelay * periods);
                    }
                }
            });

            return nextDate;
        }

        /// <summary>
        /// Uses 30-day months and a 365-day year, and any frequency not listed falls back to 30.
        /// The result is a double so that later divisions by 30 keep their fraction.
        /// </summary>
        static double GetFrequencyDays(RecurringItem recurring)
        {
            int frequencyDays;
            switch (recurring.Frequency)
            {
                case BillFrequency.Weekly:
                    frequencyDays = 7;
                    break;
                case BillFrequency.Fortnightly:
                    frequencyDays = 14;
                    break;
                case BillFrequency.Monthly:
                    frequencyDays = 30;
                    break;
                case BillFrequency.Bimonthly:
                    frequencyDays = 60;
                    break;
                case BillFrequency.Quarterly:
                    frequencyDays = 90;
                    break;
                case BillFrequency.Semiannual:
                    frequencyDays = 180;
                    break;
                case BillFrequency.Annual:
                    frequencyDays = 365;
                    break;
                case BillFrequency.Custom:
                    frequencyDays = recurring.FrequencyDays;
                    break;
                default:
                    frequencyDays = 30;
                    break;
            }

            return frequencyDays;
        }
    }
}
