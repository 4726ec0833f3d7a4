/*
 * Builds view models for recurring payments and loans from stored items. GetRecurringViewModels
 * and GetLoanViewModels turn each item into a view model through tasks that add to a
 * ConcurrentBag, so the output order need not follow the input. GetMonthRecurringViewModels
 * expands each recurring into the occurrences that fall in one month and drops those inside its
 * exclusions. It then marks an occurrence as paid by claiming one unclaimed matching transaction
 * of that month from a bag shared by all recurrings. Loan figures come from
 * GlobalData.DatabaseService and LoansHelper.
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

namespace Obleza.Helpers.ModelHelpers
{
    public static class RecurringsHelper
    {
        /// <summary>
        /// Each recurring becomes a view model carrying its category's name, image, type and parent
        /// name. Recurrings whose CategoryId matches no entry in categories are left out of the
        /// result.
        /// </summary>
        public static async Task<IEnumerable<RecurringItemViewModel>> GetRecurringViewModels(this IEnumerable<RecurringItem> recurrings, IEnumerable<CategoryItem> categories)
        {
            var recurringsList = new ConcurrentBag<RecurringItemViewModel>();

            // execute tasks in parallel to get all categories
            await Task.WhenAll(recurrings.Select(recurring => PopulateRecurringsList(recurringsList, recurring, categories)));

            return recurringsList;
        }

        /// <summary>
        /// Does all its work before returning an already completed task. The true or false result
        /// only tells whether an item was added, and GetRecurringViewModels awaits these as plain
        /// tasks without reading it.
        /// </summary>
        private static Task PopulateRecurringsList(ConcurrentBag<RecurringItemViewModel> recurringsList, RecurringItem recurring, IEnumerable<CategoryItem> categories)
        {
            var CatImgConverter = new CategoryImageIndexToImageSourceConverter();

            var category = categories.FirstOrDefault(c => c.Id == recurring.CategoryId);
            CategoryItem parent = null;

            // A recurring whose category is not in the list is skipped rather than shown without
            // category data.
            if (category == null || recurring == null)
            {
                return Task.FromResult(false);
            }

            if (category != null)
            {
                // A top-level category has no parent id. If the parent id points at no listed
                // category, parent stays null and ParentCategoryName becomes an empty string.
                if (category.ParentCategoryId != null)
                {
                    parent = categories.FirstOrDefault(c => c.Id == category.ParentCategoryId);
                }
            }

            // The image comes from converting the category's ImageIndex. The remaining recurring
            // fields are copied from the stored item unchanged.
            var recurringModel = new RecurringItemViewModel
            {
                Id = recurring.Id,
                IsDeleted = recurring.IsDeleted,
                IsSynced = recurring.IsSynced,
                IsActive = recurring.IsActive,
                CategoryId = recurring.CategoryId,
                EstimatedAmount = recurring.EstimatedAmount,
                Frequency = recurring.Frequency,
                FrequencyDays = recurring.FrequencyDays,
                InitialDate = recurring.InitialDate,
                LoanAmount = recurring.LoanAmount,
                LoanName = recurring.LoanName,
                NumberOfPayments = recurring.NumberOfPayments,
                Rate = recurring.Rate,
                RecurringType = recurring.RecurringType,
                Remarks = recurring.Remarks,
                CategoryImage = (ImageSource)CatImgConverter.Convert(category.ImageIndex, typeof(int), null, CultureInfo.CurrentCulture),
                CategoryName = category.Name,
                ParentCategoryName = parent != null ? parent.Name : string.Empty,
                TransactionType = category.TransactionType
            };

            recurringsList.Add(recurringModel);
            return Task.FromResult(true);
        }

        public static IEnumerable<RecurringExclusionItemViewModel> GetExclusionViewModels(IEnumerable<RecurringExclusionItem> exclusions)
        {
            // Select is deferred, so no view model is built until the result is enumerated, and
            // each new enumeration builds fresh instances. Callers that edit the items need to
            // materialize the sequence first.
            var exclusionsList = exclusions.Select(c => GetExclusionViewModel(c));

            return exclusionsList;
        }

        /// <summary>
        /// Copies the current exclusion settings and their Prev counterparts side by side, reading
        /// nothing else.
        /// </summary>
        public static RecurringExclusionItemViewModel GetExclusionViewModel(RecurringExclusionItem exclusion)
        {
            var exclusionModel = new RecurringExclusionItemViewModel
            {
                Id = exclusion.Id,
                IsDeleted = exclusion.IsDeleted,
                IsSynced = exclusion.IsSynced,
                ExcludedMonth = exclusion.ExcludedMonth,
                ExcludedRangeStart = exclusion.ExcludedRangeStart,
                ExcludedRangeEnd = exclusion.ExcludedRangeEnd,
                ExclusionType = exclusion.ExclusionType,
                PrevExcludedMonth = exclusion.PrevExcludedMonth,
                PrevExcludedRangeStart = exclusion.PrevExcludedRangeStart,
                PrevExcludedRangeEnd = exclusion.PrevExcludedRangeEnd,
                PrevExclusionType = exclusion.PrevExclusionType
            };

            return exclusionModel;
        }

        /// <summary>
        /// Unlike GetRecurringViewModels, no loan is filtered out: each one yields a view model
        /// from GetLoanViewModel.
        /// </summary>
        public static async Task<IEnumerable<RecurringItemViewModel>> GetLoanViewModels(IEnumerable<RecurringItem> loans)
        {
            var loansList = new ConcurrentBag<RecurringItemViewModel>();

            // execute tasks in parallel to get all loans
            await Task.WhenAll(loans.Select(loan => PopulateLoansList(loansList, loan)));

            return loansList;
        }

        private static async Task PopulateLoansList(ConcurrentBag<RecurringItemViewModel> loansList, RecurringItem loan)
        {
            var recurringModel = await GetLoanViewModel(loan);

            loansList.Add(recurringModel);
        }

        /// <summary>
        /// Combines the next due date, the paid total and the count of payments done with a
        /// per-payment amount from LoansHelper. Example: 12 payments, 4 done and 100 per payment
        /// give EstimatedAmount 100, LoanPendingAmount 800, Progress 33.33 and ProgressText "4 /
        /// 12". RecurringType is always set to Loan, whatever the stored value.
        /// </summary>
        public static async Task<RecurringItemViewModel> GetLoanViewModel(RecurringItem loan)
        {
            DateTime nextPaymentDate = await GetNextPaymentAsync(loan);
            double paidAmount = await GlobalData.DatabaseService.GetLoanTotalPaid(loan.Id);
            double loanAmount = 0.0;
            double loanPendingAmount;
            double progress;
            string progressText;

            int paymentsDone = await GlobalData.DatabaseService.GetPaymentsDone(loan.Id);
            // A loan with no payment count is treated as having zero payments.
            int numberofPayments = loan.NumberOfPayments == null ? 0 : (int)loan.NumberOfPayments;

            // The per-payment amount is only computed while payments remain. Once paymentsDone
            // reaches the count, loanAmount stays 0, so both EstimatedAmount and the pending
            // amount are 0.
            if (numberofPayments - paymentsDone > 0)
            {
                // get loan amount that will be next payment
                double currentAmortization = await GlobalData.DatabaseService.GetLoanTotalAmortization(loan.Id);
                loanAmount = await LoansHelper.CalculateLoanAmountAsync(loan, currentAmortization);
            }

            // The pending amount is the per-payment amount times the payments left, e.g. 100 × (12
            // − 4) = 800.
            loanPendingAmount = loanAmount * (numberofPayments - paymentsDone);

            progress = 0;
            progressText = string.Empty;

            // Guards the division. With a null or zero count, progress stays 0 and the text stays
            // empty.
            if (loan.NumberOfPayments != null && loan.NumberOfPayments > 0)
            {
                progress = ((double)paymentsDone / (double)loan.NumberOfPayments) * 100;
                progressText = string.Format("{0} / {1}", paymentsDone, (int)loan.NumberOfPayments);
            }

            var recurringModel = new RecurringItemViewModel
            {
                Id = loan.Id,
                IsDeleted = loan.IsDeleted,
                IsSynced = loan.IsSynced,
                AccountId = loan.AccountId,
                Frequency = loan.Frequency,
                FrequencyDays = loan.FrequencyDays,
                InitialDate = loan.InitialDate,
                LoanName = loan.LoanName,
                LoanAmount = loan.LoanAmount,
                NumberOfPayments = loan.NumberOfPayments,
                Rate = loan.Rate,
                Remarks = loan.Remarks,
                RecurringType = RecurringType.Loan,
                LoanPendingAmount = loanPendingAmount,
                Date = nextPaymentDate,
                EstimatedAmount = loanAmount,
                PaidAmount = paidAmount,
                PaymentsDone = paymentsDone,
                Progress = progress,
                ProgressText = progressText
            };

            return recurringModel;
        }

        /// <summary>
        /// Returns the first scheduled payment on or after today by stepping forward from
        /// InitialDate. An InitialDate of today or later comes back unchanged. The work runs on the
        /// thread pool, and nextDate is written inside the lambda before it is read after the
        /// await.
        /// </summary>
        public static async Task<DateTime> GetNextPaymentAsync(RecurringItem loan)
        {
            DateTime nextDate = DateTime.Now;

            await Task.Run(() =>
            {
                if (loan.Frequency == BillFrequency.Weekly || loan.Frequency == BillFrequency.Fortnightly || loan.Frequency == BillFrequency.Custom)
                {
                    int daysPeriod;

                    if (loan.Frequency == BillFrequency.Custom)
                    {
                        daysPeriod = loan.FrequencyDays;
                    }
                    else
                    {
                        // Weekly steps 7 days, Fortnightly 14.
                        daysPeriod = loan.Frequency == BillFrequency.Weekly ? 7 : 14;
                    }

                    // The end date is today, so the next payment is the first one due today or
                    // later.
                    DateTime endDate = DateTime.Today;

                    var initialDate = loan.InitialDate;

                    // Steps from the initial date by the period until it reaches the end date; a
                    // FrequencyDays of 0 or less never moves forward here.
                    while (initialDate.Date < endDate)
                    {
                        initialDate = initialDate.AddDays(daysPeriod);
                    }

                    // Example: weekly from day 3, with today being day 20 of the same month,
                    // visits days 3, 10, 17 and 24 and returns day 24. This branch keeps
                    // InitialDate's time of day, while the month branch drops it.
                    nextDate = initialDate;
                }
                else
                {
                    // calculate how much months to add
                    int monthsToAdd = 0;

                    if (loan.Frequency == BillFrequency.Monthly)
                    {
                        monthsToAdd = 1;
                    }
                    else if (loan.Frequency == BillFrequency.Bimonthly)
                    {
                        monthsToAdd = 2;
                    }
                    else if (loan.Frequency == BillFrequency.Quarterly)
                    {
                        monthsToAdd = 3;
                    }
                    else if (loan.Frequency == BillFrequency.Semiannual)
                    {
                        monthsToAdd = 6;
                    }
                    else if (loan.Frequency == BillFrequency.Annual)
                    {
                        monthsToAdd = 12;
                    }

                    int periods = 0;
                    // Example: quarterly from day 15 of a month, checked on day 1 four months
                    // later. Period 1 lands three months after the start, still before today.
                    // Period 2 lands six months after the start, and that date is returned.
                    nextDate = loan.InitialDate.Date;

                    // Each payment is counted from the initial date, so it follows the loan's own
                    // cycle. AddMonths clamps the day for short months, e.g. an initial day of 31
                    // becomes 30 in a 30-day month, and a clamped day does not carry into later
                    // months.
                    while (nextDate < DateTime.Today)
                    {
                        periods++;
                        nextDate = loan.InitialDate.Date.AddMonths(monthsToAdd * periods);
                    }
                }
            });

            return nextDate;
        }

        /// <summary>
        /// Collects the occurrences of every recurring of the account that fall in the month of
        /// date. Each occurrence is marked paid if an unclaimed transaction from that month matches
        /// it. includeLastAmount adds one more database lookup per occurrence. A failure in
        /// GetRecurrings itself happens outside the try and reaches the caller.
        /// </summary>
        public static async Task<IEnumerable<RecurringItemViewModel>> GetMonthRecurringViewModels(int accountId, DateTime date, bool includeLastAmount, IEnumerable<CategoryItemViewModel> categories)
        {
            IEnumerable<RecurringItem> recurringModels = await GlobalData.DatabaseService.GetRecurrings(accountId);
            var monthRecurrings = new ConcurrentBag<RecurringItemViewModel>();
            var monthTransactions = new ConcurrentBag<TransactionItemViewModel>();
            string transactionsQuery = string.Empty;
            string recurringsQuery = string.Empty;

            try
            {
                /////// Transactions
                DateTime initialDate = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
                // The window runs from midnight of the first day to the last second of the last
                // day, so a month of 28, 29, 30 or 31 days is covered whole.
                DateTime endDate = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);

                // Only the amount, category, amortization flag and recurring id are copied.
                // Matching later flips IsAssignedToRecurring on these copies, never on stored
                // data.
                var transactions = await GlobalData.DatabaseService.GetTransactions(accountId, initialDate, endDate);

                foreach (var trans in transactions)
                {
                    var transaction = new TransactionItemViewModel
                    {
                        Amount = trans.Amount,
                        CategoryId = trans.CategoryId,
                        IsAmortization = trans.IsAmortization,
                        RecurringId = trans.RecurringId
                    };
                    monthTransactions.Add(transaction);
                }

                // Every recurring is checked against the month's last second and shares the one
                // transactions bag. Which occurrence claims a given transaction therefore depends
                // on the order in which their tasks reach the match.
                await Task.WhenAll(recurringModels.Select(recurring => PopulateRecurringsList(endDate, recurring, monthRecurrings, categories, monthTransactions, includeLastAmount)));
            }
            catch (Exception ex)
            {
                // Errors from the transactions query or from any occurrence task are logged and
                // not rethrown. The caller gets whatever occurrences had been added by then.
                Serilog.Log.Error(ex.Message + "---" + transactionsQuery + " *** " + recurringsQuery);
            }

            return monthRecurrings;
        }

        /// <summary>
        /// Checks if the passed recurring is excluded
        /// </summary>
        /// <param name="date">Date to validate</param>
        /// <param name="recurringID">Recurring to validate</param>
        /// <param name="recurringExclusions">Exclusions of the recurring</param>
        /// <returns>true if it is inside an exclusion and should not be included</returns>
        private static bool IsInsideExclusion(DateTime date, int recurringID, IEnumerable<RecurringExclusionItem> recurringExclusions)
        {
            if (recurringExclusions == null)
            {
                return false;
            }

            // Only non-deleted exclusions of this recurring count, and the first one that matches
            // ends the search. A Month exclusion compares the month number alone, so it applies in
            // every year.
            foreach (var exclusion in recurringExclusions.Where(e => e.RecurringId == recurringID && !e.IsDeleted))
            {
                // One month exclusion
                if (exclusion.ExclusionType == ExclusionType.Month && date.Month == (int)exclusion.ExcludedMonth)
                {
                    return true;
                }
                else if (exclusion.ExclusionType == ExclusionType.DateRange)
                {
                    // check if month is in exclusion range
                    int daysPeriod = DateTime.DaysInMonth(date.Year, exclusion.ExcludedRangeEnd.Month);

                    // A repeating range is rebuilt in the year of the date being checked, with its
                    // start at midnight and its days clamped to that year's month lengths.
                    var rangeStart = new DateTime(date.Year, exclusion.ExcludedRangeStart.Month, Math.Min(exclusion.ExcludedRangeStart.Day, DateTime.DaysInMonth(date.Year, exclusion.ExcludedRangeStart.Month)));
                    DateTime rangeEnd;

                    // Example: a range ending on the 29th of the second month ends on the 28th at
                    // 23:59:59 in a 28-day year.
                    if (daysPeriod >= exclusion.ExcludedRangeEnd.Day)
                    {
                        rangeEnd = new DateTime(date.Year, exclusion.ExcludedRangeEnd.Month, exclusion.ExcludedRangeEnd.Day, 23, 59, 59);
                    }
                    else
                    {
                        rangeEnd = new DateTime(date.Year, exclusion.ExcludedRangeEnd.Month, daysPeriod, 23, 59, 59);
                    }

                    if (date >= rangeStart && date <= rangeEnd)
                    {
                        return true;
                    }
                }
                else if (exclusion.ExclusionType == ExclusionType.DateRangeNonRepetitive)
                {
                    // check if month is in exclusion range
                    int daysPeriod = DateTime.DaysInMonth(exclusion.ExcludedRangeEnd.Year, exclusion.ExcludedRangeEnd.Month);

                    // A non-repeating range keeps its stored years: it starts at midnight of its
                    // start day and ends at 23:59:59 of its end day.
                    var rangeStart = new DateTime(exclusion.ExcludedRangeStart.Year, exclusion.ExcludedRangeStart.Month, exclusion.ExcludedRangeStart.Day);
                    DateTime rangeEnd;

                    if (daysPeriod >= exclusion.ExcludedRangeEnd.Day)
                    {
                        rangeEnd = new DateTime(exclusion.ExcludedRangeEnd.Year, exclusion.ExcludedRangeEnd.Month, exclusion.ExcludedRangeEnd.Day, 23, 59, 59);
                    }
                    else
                    {
                        rangeEnd = new DateTime(exclusion.ExcludedRangeEnd.Year, exclusion.ExcludedRangeEnd.Month, daysPeriod, 23, 59, 59);
                    }

                    if (date >= rangeStart && date <= rangeEnd)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static async Task PopulateRecurringsList(DateTime date, RecurringItem recurring, ConcurrentBag<RecurringItemViewModel> monthRecurrings, IEnumerable<CategoryItemViewModel> categories, ConcurrentBag<TransactionItemViewModel> transactions, bool includeLastAmount)
        {
            // Whole months from the initial month to the requested one, ignoring days. Example:
            // initial month 11 and requested month 2 of the next year give 12 + 2 − 11 = 3.
            int monthsDifference = ((date.Year - recurring.InitialDate.Year) * 12) + date.Month - recurring.InitialDate.Month;
            // Loaded once per recurring and reused for every occurrence below.
            var exclusions = await GlobalData.DatabaseService.GetExclusions(recurring.Id);

            // weekly or biweekly recurring
            if (recurring.Frequency == BillFrequency.Weekly || recurring.Frequency == BillFrequency.Fortnightly || recurring.Frequency == BillFrequency.Custom)
            {
                int daysPeriod;

                if (recurring.Frequency == BillFrequency.Custom)
                {
                    daysPeriod = recurring.FrequencyDays;
                }
                else
                {
                    daysPeriod = recurring.Frequency == BillFrequency.Weekly ? 7 : 14;
                }

                var initialDate = recurring.InitialDate;

                // Steps from InitialDate by the period up to the month's last second. Every
                // earlier step is walked through, but only steps in the requested month and year
                // become occurrences.
                for (; (initialDate.Month <= date.Month || initialDate.Year <= date.Year) && initialDate <= date; initialDate = initialDate.AddDays(daysPeriod))
                {
                    if (initialDate.Month == date.Month && initialDate.Year == date.Year)
                    {
                        var dif = initialDate - recurring.InitialDate;
                        // difDays counts whole days since the first occurrence. Example: weekly
                        // with 4 payments keeps days 0, 7, 14 and 21, since dividing by 28 gives
                        // 0, while day 28 gives 1 and it and every later step are skipped.
                        int difDays = dif.Days;

                        // If the recurring has a custom NumberOfPayments, then only the dates that match the criteria are added
                        if (recurring.NumberOfPayments != null && recurring.NumberOfPayments != 0 && (difDays) / (daysPeriod * (int)recurring.NumberOfPayments) != 0)
                        {
                            continue;
                        }

                        // Excluded occurrences are dropped, and each remaining one gets its own
                        // view model dated on that step.
                        if (!IsInsideExclusion(initialDate, recurring.Id, exclusions))
                        {
                            // create reminder
                            var monthRecurring = await GetMonthReminderViewModel(recurring, initialDate, categories, transactions, includeLastAmount);
                            monthRecurrings.Add(monthRecurring);
                        }
                    }
                }
            }
            else
            {
                // calculate how much months to add
                int monthsToAdd = 0;

                if (recurring.Frequency == BillFrequency.Monthly)
                {
                    monthsToAdd = 1;
                }
                else if (recurring.Frequency == BillFrequency.Bimonthly)
                {
                    monthsToAdd = 2;
                }
                else if (recurring.Frequency == BillFrequency.Quarterly)
                {
                    monthsToAdd = 3;
                }
                else if (recurring.Frequency == BillFrequency.Semiannual)
                {
                    monthsToAdd = 6;
                }
                else if (recurring.Frequency == BillFrequency.Annual)
                {
                    monthsToAdd = 12;
                }

                // Only months a whole number of periods after the initial month qualify, and never
                // months before it. Example: quarterly starting in month 1 qualifies in months 1,
                // 4, 7 and 10.
                if (monthsDifference >= 0 && monthsDifference % monthsToAdd == 0)
                {
                    // If the recurring has a custom NumberOfPayments, then only the dates that match the criteria are added
                    if (recurring.NumberOfPayments != null && recurring.NumberOfPayments != 0 && monthsDifference / (monthsToAdd * (int)recurring.NumberOfPayments) != 0)
                    {
                        // Example: monthly with 12 payments keeps monthsDifference 0 through 11.
                        // At 12 the division gives 1, so the month gets no occurrence.
                        return;
                    }

                    // Some months months dont have day 31, cheking to use latest day of month instead of day 31 for example
                    int totalDays = DateTime.DaysInMonth(date.Year, date.Month);
                    var day = recurring.InitialDate.Day;

                    if (day > totalDays)
                    {
                        day = totalDays;
                    }

                    // The occurrence falls at midnight of the clamped day within the requested
                    // month.
                    var recurringDate = new DateTime(date.Year, date.Month, day);

                    if (!IsInsideExclusion(recurringDate, recurring.Id, exclusions))
                    {
                        // create reminder
                        var monthRecurring = await GetMonthReminderViewModel(recurring, recurringDate, categories, transactions, includeLastAmount);
                        monthRecurrings.Add(monthRecurring);
                    }
                }
            }
        }

        /// <summary>
        /// Starts every occurrence unpaid with the recurring's stored fields. It then adds category
        /// data, loan figures for loans, and payment status from the first unclaimed matching
        /// transaction. The shared transactions bag is both read and changed here.
        /// </summary>
        private static async Task<RecurringItemViewModel> GetMonthReminderViewModel(RecurringItem recurring, DateTime initialDate, IEnumerable<CategoryItemViewModel> categories, ConcurrentBag<TransactionItemViewModel> transactions, bool includeLastAmount)
        {
            // create reminder
            var monthRecurring = new RecurringItemViewModel
            {
                Id = recurring.Id,
                Date = initialDate,
                IsPaid = false,
                PaidAmount = 0,
                AccountId = recurring.AccountId,
                CategoryId = recurring.CategoryId,
                Remarks = recurring.Remarks,
                EstimatedAmount = recurring.EstimatedAmount,
                Frequency = recurring.Frequency,
                FrequencyDays = recurring.FrequencyDays,
                RecurringType = recurring.RecurringType,
                LoanName = recurring.LoanName,
                LoanAmount = recurring.LoanAmount,
                IsSynced = recurring.IsSynced
            };

            // get category
            if (recurring.CategoryId != null)
            {
                // A category id missing from the list leaves the image and names unset.
                var category = categories.FirstOrDefault(c => c.Id == recurring.CategoryId);

                if (category != null)
                {
                    monthRecurring.CategoryImage = category.Image;
                    monthRecurring.ParentCategoryName = category.ParentCategoryName;
                    monthRecurring.CategoryName = category.Name;
                    monthRecurring.TransactionType = category.TransactionType;
                }
            }

            ////////  process loan recurrings to update values with current amortizations
            if (recurring.RecurringType == RecurringType.Loan)
            {
                // Set after the category data, so a loan always reads as Loan whatever its
                // category's type.
                monthRecurring.TransactionType = TransactionType.Loan;

                // get transactions
                var amortizationTransactions = await GlobalData.DatabaseService.DB.Table<TransactionItem>().Where(r => r.IsDeleted == false && r.RecurringId == recurring.Id && r.IsAmortization == true).ToListAsync();

                // get loan current amortization and rate
                double currentAmortization = amortizationTransactions.Sum(r => r.Amount);

                // PaymentsDone counts every non-deleted transaction linked to the loan,
                // amortization ones included. The amount below uses only the amortization sum.
                monthRecurring.PaymentsDone = await GlobalData.DatabaseService.DB.Table<TransactionItem>().CountAsync(r => r.IsDeleted == false && r.RecurringId == recurring.Id);
                monthRecurring.EstimatedAmount = await LoansHelper.CalculateLoanAmountAsync(recurring, currentAmortization);
            }

            // A Reminder matches any transaction in its category, and a Loan matches only its own
            // non-amortization transactions. Any other RecurringType never matches.
            // Already-claimed transactions are passed over, so a weekly reminder with four
            // occurrences and two matching transactions ends with two of them paid.
            var transaction = transactions.FirstOrDefault(t => ((recurring.RecurringType == RecurringType.Reminder && t.CategoryId == recurring.CategoryId) || (recurring.RecurringType == RecurringType.Loan && !t.IsAmortization && t.RecurringId == recurring.Id)) && !t.IsAssignedToRecurring);

            if (transaction != null)
            {
                // Setting the flag on the shared object keeps this transaction from paying a later
                // occurrence or another recurring.
                transaction.IsAssignedToRecurring = true;
                monthRecurring.IsPaid = true;
                monthRecurring.PaidAmount = transaction.Amount;
            }

            if (includeLastAmount)
            {
                // Only fetched when asked for, because it costs one database call per occurrence.
                monthRecurring.LastPaidAmount = await GlobalData.DatabaseService.GetLastPaidAmountAsync(monthRecurring);
            }

            // The comparison is with midnight today, so an unpaid occurrence due earlier today is
            // not marked overdue.
            monthRecurring.IsOverdue = !monthRecurring.IsPaid && monthRecurring.Date < DateTime.Today;

            return monthRecurring;
        }
    }
}
