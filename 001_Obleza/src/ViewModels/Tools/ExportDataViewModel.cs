/*
 * Lets the user choose a month or date range, transaction types, categories and an optional
 * remarks filter on a settings page, then turns the chosen account's transactions into export rows
 * on a data page and writes them to CSV or to an .xlsx workbook. Initialize sets the defaults and
 * subscribes to the view model's own PropertyChanged, and Finalize removes that handler. LoadData
 * fills the category list with every category selected, and TransactionsFilterCondition reads that
 * list when DoGoToData rebuilds the rows and totals. Both exports go through ToExportTransactions,
 * so CSV and workbook share one column layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ClosedXML.Excel;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Helpers;
using Obleza.Helpers.CSV;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tools
{
    public class ExportDataViewModel : ItemsValidationViewModelBase
    {
        #region Fields

        private ReportPage _currentPage;
        private DateTime _selectedDate;
        private IEnumerable<PeriodType> _periodTypes;
        /// <summary>
        /// Holds a lazy Where query, not a list: the two sums and the ExportItems projection each
        /// enumerate it again.
        /// </summary>
        private IEnumerable<TransactionItemViewModel> _filteredTransactions;
        private ObservableRangeCollection<ExportItem> _exportItems;

        private ObservableRangeCollection<CategoryItemViewModel> _categories;
        private bool _isCategoriesToggled;
        private DateTime _fromDate;
        private DateTime _toDate;
        private PeriodType _periodType;
        private bool _isIncomeActive;
        private bool _isExpenseActive;
        private bool _isLoansActive;
        private bool _isTransferActive;
        /// <summary>
        /// Copied from SettingsService in Initialize; an empty value is replaced by ";" at CSV
        /// export time.
        /// </summary>
        private string _fieldSeparator;
        /// <summary>
        /// Copied from SettingsService in Initialize; an empty value is replaced by "'" at CSV
        /// export time.
        /// </summary>
        private string _fieldQuote;
        private double _totalIncome;
        private double _totalExpense;

        private bool _isFilterByRemarks;
        private string _filterByRemarksText;

        private ICommand _goToSettingsCommand;
        private ICommand _goToDataCommand;
        private ICommand _exportToCSVCommand;

        #endregion Fields

        #region Constructors

        public ExportDataViewModel() : base(false)
        {
            IgnoreDateChange = true;
            // Only these two period modes are offered to the picker.
            PeriodTypes = new List<PeriodType> { PeriodType.Month, PeriodType.Range };
            SelectedDate = DateTime.Today;
            FilterByRemarksText = string.Empty;
            // Nothing is listed until the data step has run, so export starts disabled.
            IsItemsEmpty = true;
        }

        #endregion Constructors

        #region Overrides

        protected override string PageName => "Export";

        public override bool ConsiderNavBar => true;

        public override async Task Initialize()
        {
            SelectedDate = DateTime.Today;
            // Setting Month here already fills From and To through the PeriodType setter; the next
            // two lines set the same values again.
            this.PeriodType = PeriodType.Month;
            // FromDate is set before ToDate, so the FromDate setter can push ToDate up to it first
            // and the ToDate setter then lands on the month end.
            FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
            // DaysInMonth picks the last day, so a leap-year February ends on the 29th at
            // 23:59:59.
            ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
            IsIncomeActive = true;
            IsExpenseActive = true;
            IsLoansActive = true;
            IsTransferActive = true;
            FieldQuote = SettingsService.FieldQuote;
            FieldSeparator = SettingsService.FieldSeparator;
            // Subscribing only after the defaults are set keeps the handler from running for them;
            // Finalize must remove it, or a second Initialize would add a second handler.
            PropertyChanged += ExportDataViewModel_PropertyChanged;

            await base.Initialize();
        }

        public override async Task Finalize()
        {
            PropertyChanged -= ExportDataViewModel_PropertyChanged;
            await base.Finalize();
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // With no selected account the category list is left as it was.
            if (GlobalData.AccountSelector == null || GlobalData.AccountSelector.Account == null)
            {
                return;
            }

            var accountId = GlobalData.AccountSelector.Account.Id;
            var categories = await GlobalData.DatabaseService.GetCategories(true, accountId);
            var categoryViewModels = categories.GetCategoryViewModels();
            // Sorted by transaction type, then group name, then order name.
            Categories = new ObservableRangeCollection<CategoryItemViewModel>(categoryViewModels.OrderBy(c => c.TransactionType).ThenBy(c => c.GroupName).ThenBy(c => c.OrderName));
            IsCategoriesToggled = true;
            if (Categories != null)
            {
                // ToList forces the lazy Select, so the assignment inside the lambda runs for
                // every category.
                Categories.Select(a => a.IsSelected = _isCategoriesToggled).ToList();
            }
        }

        private void ExportDataViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The toggle checks or unchecks every category at once.
            if (e.PropertyName == nameof(this.IsCategoriesToggled))
            {
                if (Categories != null)
                {
                    Categories.Select(a => a.IsSelected = _isCategoriesToggled).ToList();
                }
            }
            else if (e.PropertyName == nameof(SelectedDate))
            {
                FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
            }

        }

        /// <summary>
        /// Rebuilds the rows: it loads accounts, the account's transactions between FromDate and
        /// ToDate, categories and recurrings, turns them into view models and filters them. Income
        /// totals Income rows only, and expense totals Expense, Loan and LoanAmortization rows, so
        /// transfers count in neither; income 500, expense 200 and a loan of 100 give a
        /// TotalBalance of 200.
        /// </summary>
        private async Task DoUpdateReportData()
        {
            if (GlobalData.AccountSelector.Account == null)
            {
                IsItemsEmpty = true;
                return;
            }
            var accountId = GlobalData.AccountSelector.Account.Id;
            var accountName = GlobalData.AccountSelector.Account.Name;
            var accounts = await GlobalData.DatabaseService.GetAccounts(true);
            var transactionModels = await GlobalData.DatabaseService.GetTransactions(accountId, FromDate, ToDate);
            // Categories and recurrings come from GlobalData.ActiveAccount, while transactions
            // come from the account in AccountSelector.
            var categories = await GlobalData.DatabaseService.GetCategories(true, GlobalData.ActiveAccount.Id);
            var recurrings = await GlobalData.DatabaseService.GetRecurrings(GlobalData.ActiveAccount.Id);
            var transactions = await TransactionsHelper.GetTransactionViewModels(accountId, transactionModels, categories, recurrings, accounts);
            _filteredTransactions = transactions.Where(TransactionsFilterCondition);
            TotalIncome = _filteredTransactions.Where(t => t.TransactionType == TransactionType.Income).Sum(f => f.Amount);
            TotalExpense = _filteredTransactions.Where(t => t.TransactionType == TransactionType.Expense || t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization).Sum(f => f.Amount);
            // Built after the totals: each ExportItem negates its transaction's amount for export.
            ExportItems = new ObservableRangeCollection<ExportItem>(_filteredTransactions.Select(t => new ExportItem(t) { AccountName = accountName }));
            OnPropertyChanged(nameof(this.IsItemsEmpty));
            // IsItemsEmpty is what CanExecuteExport reads; the button is only re-queried by the
            // RaiseCanExecuteChanged call below.
            IsItemsEmpty = ExportItems == null || ExportItems.Count == 0;
            ((AsyncCommand)ExportToCSVCommand).RaiseCanExecuteChanged();
        }

        #endregion Overrides

        #region Commands

        public ICommand GoToSettingsCommand => _goToSettingsCommand ??= new Command(DoGoToSettings);

        public ICommand GoToDataCommand => _goToDataCommand ??= new AsyncCommand(DoGoToData);

        /// <summary>
        /// CanExecuteExport is only consulted again when RaiseCanExecuteChanged is called, as
        /// DoUpdateReportData does.
        /// </summary>
        public ICommand ExportToCSVCommand => _exportToCSVCommand ??= new AsyncCommand(DoExportDataToCSV, CanExecuteExport);

        private bool CanExecuteExport(object arg)
        {
            return !IsItemsEmpty;
        }

        private void DoGoToSettings()
        {
            CurrentPage = ReportPage.Settings;
        }

        private async Task DoGoToData()
        {
            IsBusy = true;
            // The short delay yields, so the busy state can reach the view before the loading
            // starts.
            await Task.Delay(20);
            CurrentPage = ReportPage.Data;

            await DoUpdateReportData();

            IsBusy = false;
        }

        private async Task DoExportDataToCSV()
        {
            IsBusy = true;
            await Task.Delay(20);
            try
            {
                var storageService = DependencyService.Get<IStorageService>();

                string fileName = ExportFileName();
                var items = ToExportTransactions(ExportItems);

                // Filling the defaults through the properties also updates the bound settings
                // fields.
                if (string.IsNullOrEmpty(FieldSeparator))
                {
                    FieldSeparator = ";";
                }

                if (string.IsNullOrEmpty(FieldQuote))
                {
                    FieldQuote = "'";
                }

                var csvExportService = new CsvExportService<ExportTransaction>(items, FieldSeparator, FieldQuote);
                string csvData = csvExportService.Export(true);
                // The notification is sent only when the storage service returns a non-empty path.
                string path = await storageService.SaveExportData(csvData, fileName);
                if (!string.IsNullOrEmpty(path))
                {
                    await GlobalData.NotificationManager.Send(AppResources.ExportDataString, string.Format("{0} -> {1}", AppResources.ActionCompletedString, path));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Writes the grid's rows to a workbook, with the columns of the CSV export.
        /// </summary>
        public async Task ExportToExcel(SfDataGrid dataGrid)
        {
            IsBusy = true;
            await Task.Delay(20);
            try
            {
                // If the grid's source is not a sequence of ExportItem, an empty list is exported
                // instead of null.
                var items = ToExportTransactions((dataGrid.ItemsSource as IEnumerable<ExportItem>) ?? Enumerable.Empty<ExportItem>());

                using (var workbook = new XLWorkbook())
                using (var stream = new MemoryStream())
                {
                    var worksheet = workbook.Worksheets.Add(AppResources.ExportDataString);
                    // InsertTable writes a table starting at A1, using the public properties of
                    // ExportTransaction as columns.
                    worksheet.Cell(1, 1).InsertTable(items);
                    workbook.SaveAs(stream);

                    // The MIME type is the one for .xlsx workbooks; the name reuses ExportFileName
                    // with the extension added.
                    var path = await DependencyService.Get<ISave>().Save(ExportFileName() + ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", stream);
                    if (!string.IsNullOrEmpty(path))
                    {
                        await GlobalData.NotificationManager.Send(AppResources.ExportDataString, string.Format("{0} -> {1}", AppResources.ActionCompletedString, path));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the finally block still clears IsBusy.
                Serilog.Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private string ExportFileName()
        {
            string fileName = string.Empty;
            // The choice follows _periodType and not the dates themselves, so Month mode names the
            // file after FromDate's month alone.
            if (_periodType == PeriodType.Month)
            {
                // "MMMM" gives the full month name in the current culture.
                fileName = FromDate.ToString("MMMM yyyy");
            }
            else
            {
                // Short dates may hold '/', which a file name cannot.
                fileName = string.Format("{0}-{1}", FromDate.ToString("yyyyMMdd"), ToDate.ToString("yyyyMMdd"));
            }

            // All file names share the "Obleza " prefix.
            return string.Format("Obleza {0}", fileName);
        }

        /// <summary>
        /// The account name comes from the current AccountSelector and not from each item's own
        /// AccountName, and Amount comes from the underlying transaction rather than from the
        /// ExportItem.
        /// </summary>
        private static List<ExportTransaction> ToExportTransactions(IEnumerable<ExportItem> exportItems)
        {
            var items = new List<ExportTransaction>();
            var accountName = GlobalData.AccountSelector.Account.Name;
            foreach (var item in exportItems)
            {
                items.Add(
                    new ExportTransaction
                    {
                        Date = item.Transaction.Date,
                        AccountName = accountName,
                        TransactionType = item.TransactionTypeString,
                        CategoryName = item.ExportDetails,
                        Amount = item.Transaction.Amount,
                        Remarks = item.Transaction.Remarks
                    });
            }
            return items;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Raised from the PeriodType setter, because it has no setter of its own.
        /// </summary>
        public bool IsRangeSelected => _periodType == PeriodType.Range;
        public ObservableRangeCollection<ExportItem> ExportItems
        {
            get => _exportItems;
            set => this.SetProperty(ref _exportItems, value);
        }

        public bool IsFilterByRemarks
        {
            get => _isFilterByRemarks;
            set => this.SetProperty(ref _isFilterByRemarks, value);
        }

        public string FilterByRemarksText
        {
            get => _filterByRemarksText;
            set => this.SetProperty(ref _filterByRemarksText, value);
        }

        public double TotalIncome
        {
            get => _totalIncome;
            set
            {
                this.SetProperty(ref _totalIncome, value);
                // TotalBalance is computed, so it has to be raised by hand whenever either total
                // changes.
                OnPropertyChanged(nameof(TotalBalance));
            }
        }

        public double TotalExpense
        {
            get => _totalExpense;
            set
            {
                this.SetProperty(ref _totalExpense, value);
                OnPropertyChanged(nameof(TotalBalance));
            }
        }

        public double TotalBalance => _totalIncome - _totalExpense;

        public ReportPage CurrentPage { get => _currentPage; set => this.SetProperty(ref _currentPage, value); }

        public ObservableRangeCollection<CategoryItemViewModel> Categories { get => _categories; set => this.SetProperty(ref _categories, value); }

        public IEnumerable<PeriodType> PeriodTypes { get => _periodTypes; set => this.SetProperty(ref _periodTypes, value); }

        public bool IsCategoriesToggled { get => _isCategoriesToggled; set => this.SetProperty(ref _isCategoriesToggled, value); }
        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                this.SetProperty(ref _fromDate, value);
                // When FromDate passes ToDate, ToDate moves up to equal it; ToDate is raised every
                // time, because the backing field is written directly.
                if (_fromDate > _toDate)
                {
                    _toDate = _fromDate;
                }
                OnPropertyChanged(nameof(ToDate));
            }
        }

        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                this.SetProperty(ref _toDate, value);
                // The mirror rule: a ToDate before FromDate pulls FromDate down to the same value,
                // so FromDate never stays after ToDate.
                if (_fromDate > _toDate)
                {
                    _fromDate = _toDate;
                    OnPropertyChanged(nameof(FromDate));
                }
            }
        }

        public PeriodType PeriodType
        {
            get => _periodType;
            set
            {
                this.SetProperty(ref _periodType, value);
                // Switching to Month rebuilds the range from SelectedDate; switching to Range
                // keeps the current dates for editing.
                if (_periodType == PeriodType.Month)
                {
                    FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                    ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
                }
                OnPropertyChanged(nameof(IsRangeSelected));
            }
        }

        public bool IsIncomeActive
        {
            get => _isIncomeActive;
            set => this.SetProperty(ref _isIncomeActive, value);
        }

        public bool IsExpenseActive
        {
            get => _isExpenseActive;
            set => this.SetProperty(ref _isExpenseActive, value);
        }

        public bool IsLoansActive
        {
            get => _isLoansActive;
            set => this.SetProperty(ref _isLoansActive, value);
        }

        public bool IsTransferActive
        {
            get => _isTransferActive;
            set => this.SetProperty(ref _isTransferActive, value);
        }

        /// <summary>
        /// Checked by the validation base class; the messages appear through FieldSeparatorErrors
        /// and FieldQuoteErrors.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredString))]

        public string FieldSeparator
        {
            get => _fieldSeparator;
            set => this.SetProperty(ref _fieldSeparator, value);
        }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredString))]
        public string FieldQuote
        {
            get => _fieldQuote;
            set => this.SetProperty(ref _fieldQuote, value);
        }

        #region Errors
        public string FieldQuoteErrors => GetErrorsString(nameof(FieldQuote));
        public string FieldSeparatorErrors => GetErrorsString(nameof(FieldSeparator));
        #endregion Errors
        #endregion Properties
        #region Methods
        /// <summary>
        /// Sets IsBusy and re-queries the base class's month and date commands, so their CanExecute
        /// can follow the busy state.
        /// </summary>
        private void SetBusy(bool value)
        {
            IsBusy = value;
            ((AsyncCommand)PrevMonthCommand).RaiseCanExecuteChanged();
            ((AsyncCommand)NextMonthCommand).RaiseCanExecuteChanged();
            ((AsyncCommand)ChangeDateCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A row passes when its category is selected, or it is recurring, or it is a transfer, and
        /// its type's toggle is on; transfers skip the category check.
        /// </summary>
        private bool TransactionsFilterCondition(TransactionItemViewModel transaction)
        {
            if (transaction == null)
            {
                return false;
            }

            var categoriesColl = this._categories;

            var categoryCondition = categoriesColl != null && categoriesColl
               .Any(c => c.IsSelected && c.Id == transaction.CategoryId);

            // A RecurringId of null or zero or less counts as not recurring.
            var isRecurring = transaction.RecurringId != null && transaction.RecurringId > 0;

            var typeCondition = (transaction.TransactionType == TransactionType.Transfer && IsTransferActive) ||
                (transaction.TransactionType == TransactionType.Income && IsIncomeActive) ||
                (transaction.TransactionType == TransactionType.Expense && IsExpenseActive) ||
                ((transaction.TransactionType == TransactionType.Loan || transaction.TransactionType == TransactionType.LoanAmortization) && IsLoansActive);

            if ((categoryCondition || isRecurring || transaction.TransactionType == TransactionType.Transfer) && typeCondition)
            {
                if (IsFilterByRemarks)
                {
                    // If the remarks filter is on but both the filter text and the remark are
                    // empty, the row passes.
                    if (!string.IsNullOrEmpty(FilterByRemarksText) || !string.IsNullOrEmpty(transaction.Remarks))
                    {
                        // The match ignores case through ToUpper: "gas" matches "Gas station",
                        // while a null remark fails; empty filter text matches any non-null
                        // remark, because Contains of an empty string is true.
                        return transaction.Remarks != null && transaction.Remarks.ToUpper().Contains(FilterByRemarksText.ToUpper());
                    }
                }
                return true;
            }

            return false;
        }
        #endregion Methods
    }
}
