/*
 * Runs a stepped import of transactions from a text file. The user picks a file, and the parser
 * turns it into rows keyed by column. Columns are matched to date, amount, category and remarks,
 * and CSV category names are mapped to the selected account's categories. Rows that resolve to a
 * date and a category become transactions that can be written to the database. ReloadCSVData fills
 * _parsedData and the field picks; a change of the category or amount pick rebuilds
 * CategoryMappings, and reaching the Import step rebuilds _importTransactions from both. Command
 * availability is recomputed by hand through RaiseCanExecuteChanged whenever a flag it reads
 * changes.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Helpers.CSV;
using Obleza.Helpers.Import;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Serilog;
using Shiny.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tools
{
    /// <summary>
    /// Shell copies query string values with these names into the matching string properties before
    /// Initialize reads them.
    /// </summary>
    [QueryProperty(nameof(SelectedCategoryId), nameof(SelectedCategoryId))]
    [QueryProperty(nameof(SelectedAccountId), nameof(SelectedAccountId))]
    [QueryProperty(nameof(IsBack), nameof(IsBack))]
    public class ImportDataViewModel : ItemsValidationViewModelBase
    {
        /// <summary>
        /// Set for the whole file pick and read; CanLoadCSV returns its negation, which disables
        /// LoadCSVFileCommand while a load is in progress.
        /// </summary>
        private bool _isLoadingCSV;
        private bool _isDataImported;
        private string _csvText;
        private ImportStep _currentStep;
        /// <summary>
        /// Parsed rows of the current file, each a dictionary from column key to cell text; it is
        /// null until a file has been read and is replaced on every reload.
        /// </summary>
        private IEnumerable<IDictionary<string, string>> _parsedData;
        private char _fieldSeparator;
        private char _fieldQuote;
        private string _dateFormat;
        private bool _containsFieldTitle;
        private ImportFieldItem _selectedDateField;
        private ImportFieldItem _selectedAccountField;
        private ImportFieldItem _selectedCategoryField;
        private ImportFieldItem _selectedAmountField;
        private ImportFieldItem _selectedRemarksField;
        private int _recordsFound;
        private bool _isAnyDuplicated;
        private string _sampleCSVtext;
        private bool _isCSVLoaded = false;
        private bool _isImportEnabled = false;
        private ObservableRangeCollection<ImportFieldItem> _importFields;
        private ObservableRangeCollection<CategoryMapping> _categoryMappings;
        private ObservableRangeCollection<Grouping<DateTime, IDateItem>> _validTransactions = null;
        /// <summary>
        /// The mapping whose category is being chosen on another page; it has to survive navigation
        /// so that Initialize can write the chosen category back into the matching entry of
        /// CategoryMappings.
        /// </summary>
        private CategoryMapping _selectingCategoryMapping;
        /// <summary>
        /// Rows that resolved to both a date and a category; it stays null until the Import step is
        /// first reached, so every reader checks for null.
        /// </summary>
        private IList<TransactionItemViewModel> _importTransactions;
        private string _selectedFile;
        private bool _isPrevEnabled;
        private bool _isNextEnabled;
        private ICommand _selectCategoryCommand;
        private ICommand _loadCSVFileCommand;
        private ICommand _prevStepCommand;
        private ICommand _nextStepCommand;
        private ICommand _applySettingsCommand;
        private ICommand _importDataCommand;
        private ICommand _addCategoryCommand;

        /// <summary>
        /// Arrives as text from the query string; Initialize parses it with int.TryParse and
        /// ignores it when it does not parse.
        /// </summary>
        public string SelectedCategoryId { get; set; }
        public string SelectedAccountId { get; set; }
        /// <summary>
        /// Any non-empty value makes Initialize skip all account, category and default-setting
        /// handling.
        /// </summary>
        public string IsBack { get; set; }

        protected override string PageName => "ImportData";

        public override bool ConsiderNavBar => true;

        public ImportDataViewModel() : base(false)
        {
            SelectedDate = DateTime.Today;
        }

        public bool IsAnyDuplicated
        {
            get => _isAnyDuplicated;
            set => SetProperty(ref _isAnyDuplicated, value);
        }

        public bool IsPrevEnabled
        {
            get => _isPrevEnabled;
            set => SetProperty(ref _isPrevEnabled, value);
        }

        public bool IsNextEnabled
        {
            get => _isNextEnabled;
            set => SetProperty(ref _isNextEnabled, value);
        }

        public ObservableRangeCollection<Grouping<DateTime, IDateItem>> ValidTransactions
        {
            get => _validTransactions;
            set => SetProperty(ref _validTransactions, value);
        }

        public string SelectedFile
        {
            get => _selectedFile;
            set => SetProperty(ref _selectedFile, value);
        }

        public int RecordsFound
        {
            get => _recordsFound;
            set => SetProperty(ref _recordsFound, value);
        }

        /// <summary>
        /// Uses the valid transaction count against all parsed rows, for example 7 and 10, and
        /// reports 0 valid before the Import step has run.
        /// </summary>
        public string ImportMessage
        {
            get
            {
                int importTransactionsCount = _importTransactions != null ? _importTransactions.Count() : 0;
                return string.Format(AppResources.RecordsOutOfString, importTransactionsCount, RecordsFound);
            }
        }

        public string UncategorizedMessage
        {
            get
            {
                return $"{UnsetRecordsCount} {AppResources.RecordsUncategorizedString}";
            }
        }

        /// <summary>
        /// Counts every parsed row that did not become a transaction, not only those without a
        /// category: rows whose date failed to parse are included. For example, 10 rows with 7
        /// valid gives 3.
        /// </summary>
        public int UnsetRecordsCount
        {
            get
            {
                int importTransactionsCount = _importTransactions != null ? _importTransactions.Count() : 0;
                return RecordsFound - importTransactionsCount;
            }
        }

        public ObservableRangeCollection<CategoryMapping> CategoryMappings
        {
            get => _categoryMappings;
            set => SetProperty(ref _categoryMappings, value);
        }

        /// <summary>
        /// Setting this also re-evaluates both navigation flags and re-queries the two step
        /// commands. The PropertyChanged handler rebuilds the transaction list when the new value
        /// is Import.
        /// </summary>
        public ImportStep CurrentStep
        {
            get => _currentStep;
            set
            {
                SetProperty(ref _currentStep, value);

                // Forward navigation needs a loaded file and a step below Import; backward
                // navigation only needs a step above Load.
                IsNextEnabled = _currentStep < ImportStep.Import && IsCSVLoaded;
                IsPrevEnabled = _currentStep > ImportStep.Load;

                ((AsyncCommand)PrevStepCommand).RaiseCanExecuteChanged();
                ((AsyncCommand)NextStepCommand).RaiseCanExecuteChanged();
            }
        }

        public bool IsCSVLoaded
        {
            get => _isCSVLoaded;
            set
            {
                SetProperty(ref _isCSVLoaded, value);

                ((AsyncCommand)ApplySettingsCommand).RaiseCanExecuteChanged();

                // Loading a file can enable Next without a step change, so the same rule as in
                // CurrentStep is applied here.
                IsNextEnabled = _currentStep < ImportStep.Import && IsCSVLoaded;
                ((AsyncCommand)NextStepCommand).RaiseCanExecuteChanged();
            }
        }

        [Required(ErrorMessageResourceName = nameof(AppResources.RequiredFieldString), ErrorMessageResourceType = typeof(AppResources))]
        public char FieldSeparator
        {
            get => _fieldSeparator;
            set
            {
                // SetProperty returns false when the value is unchanged, so the setting is stored
                // only on a real change.
                if (SetProperty(ref _fieldSeparator, value))
                    SettingsService.FieldSeparator = value.ToString();
            }
        }

        public string FieldSeparatorErrors => GetErrorsString(nameof(FieldSeparator));

        public bool ContainsFieldTitle
        {
            get => _containsFieldTitle;
            set => SetProperty(ref _containsFieldTitle, value);
        }

        [Required(ErrorMessageResourceName = nameof(AppResources.RequiredFieldString), ErrorMessageResourceType = typeof(AppResources))]
        public char FieldQuote
        {
            get => _fieldQuote;
            set
            {
                if (SetProperty(ref _fieldQuote, value))
                    SettingsService.FieldQuote = value.ToString();
            }
        }

        public string FieldQuoteErrors => GetErrorsString(nameof(FieldQuote));

        [Required(ErrorMessageResourceName = nameof(AppResources.RequiredFieldString), ErrorMessageResourceType = typeof(AppResources))]
        public string DateFormat
        {
            get => _dateFormat;
            set
            {
                // Unlike the two char settings, this is stored and revalidated on every
                // assignment, and DateFormatErrors is raised by hand so that the error text
                // refreshes.
                SetProperty(ref _dateFormat, value);
                SettingsService.DateFormat = value;

                ValidateProperty(value);
                OnPropertyChanged("DateFormatErrors");
            }
        }

        public string DateFormatErrors => GetErrorsString(nameof(DateFormat));

        public string SampleCSVText
        {
            get => _sampleCSVtext;
            set => SetProperty(ref _sampleCSVtext, value);
        }

        public ObservableRangeCollection<ImportFieldItem> ImportFields
        {
            get => _importFields;
            set => SetProperty(ref _importFields, value);
        }

        public ImportFieldItem SelectedDateField
        {
            get => _selectedDateField;
            set => SetProperty(ref _selectedDateField, value);
        }

        public ImportFieldItem SelectedAccountField
        {
            get => _selectedAccountField;
            set => SetProperty(ref _selectedAccountField, value);
        }

        public ImportFieldItem SelectedCategoryField
        {
            get => _selectedCategoryField;
            set => SetProperty(ref _selectedCategoryField, value);
        }

        public ImportFieldItem SelectedAmountField
        {
            get => _selectedAmountField;
            set => SetProperty(ref _selectedAmountField, value);
        }

        public ImportFieldItem SelectedRemarksField
        {
            get => _selectedRemarksField;
            set => SetProperty(ref _selectedRemarksField, value);
        }

        /// <summary>
        /// Each command is created on first access and cached in its field. The setters cast these
        /// properties to AsyncCommand to raise CanExecuteChanged, which relies on every one being
        /// an AsyncCommand.
        /// </summary>
        public ICommand SelectCategoryCommand => _selectCategoryCommand = _selectCategoryCommand ??
            new AsyncCommand<CategoryMapping>(DoSelectCategory);

        public ICommand LoadCSVFileCommand => _loadCSVFileCommand = _loadCSVFileCommand ??
            new AsyncCommand(DoSelectFile, CanLoadCSV);

        private bool CanLoadCSV(object arg) => !_isLoadingCSV;

        public ICommand PrevStepCommand => _prevStepCommand = _prevStepCommand ??
            new AsyncCommand(DoPrevStep, CanExecutePrev);

        public ICommand NextStepCommand => _nextStepCommand = _nextStepCommand ??
            new AsyncCommand(DoNextStep, CanExecuteNext);

        public ICommand ApplySettingsCommand => _applySettingsCommand = _applySettingsCommand ??
            new AsyncCommand(DoApply, CanExecuteApply);

        public ICommand ImportDataCommand => _importDataCommand = _importDataCommand ??
            new AsyncCommand(DoImportData, CanExecuteImport);

        public ICommand AddCategoryCommand => _addCategoryCommand = _addCategoryCommand ??
            new AsyncCommand<CategoryMapping>(DoAddCategory);

        private async Task DoSelectCategory(CategoryMapping category)
        {
            // Kept so that Initialize knows which CSV category receives the chosen category when
            // that page returns.
            _selectingCategoryMapping = category;

            // The transaction type inferred from the amount sign is passed as its integer value,
            // so the selection page can filter to that type.
            string navtoPage = "CategorySelectionPage" +
                $"?SelectedTransactionType={(int)category.TransactionType}";

            await Shell.Current.GoToAsync(navtoPage);
        }

        private async Task DoSelectFile()
        {
            // ImportDataCommand is re-queried here and again in every exit path, so the import
            // button reflects the load in progress.
            _isLoadingCSV = true;
            ((AsyncCommand)ImportDataCommand).RaiseCanExecuteChanged();

            // Each platform is filtered by its own notion of a text file: a uniform type
            // identifier on iOS, a MIME pattern on Android and an extension on UWP.
            var csvfileType = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "public.text" } },
                    { DevicePlatform.Android, new[] { "text/*" } },
                    { DevicePlatform.UWP, new[] { ".csv" } }
                });

            var options = new PickOptions
            {
                PickerTitle = AppResources.SelectImportFileString,
                FileTypes = csvfileType
            };

            var result = await FilePicker.PickAsync(options);
            // A cancelled pick returns null, and it also marks the view model as having no loaded
            // file, which disables Next and Apply.
            if (result == null)
            {
                _isLoadingCSV = false;
                ((AsyncCommand)ImportDataCommand).RaiseCanExecuteChanged();
                IsCSVLoaded = false;
                return;
            }

            try
            {
                SelectedFile = result.FileName;

                // The whole file is read into _csvText so that Apply can parse it again with new
                // separator, quote or header settings without picking the file again.
                Stream stream = await result.OpenReadAsync();
                var reader = new StreamReader(stream);

                _csvText = await reader.ReadToEndAsync();

                await ReloadCSVData(_csvText);

                // Cleared only after a successful reload, so that a newly loaded file can be
                // imported even when a previous one already was.
                _isDataImported = false;
            }
            catch (Exception ex)
            {
                // A failing read or parse is only logged; IsCSVLoaded and the previous parsed data
                // keep whatever values they had before the pick.
                Log.Error(ex.Message);
            }
            finally
            {
                _isLoadingCSV = false;
                ((AsyncCommand)ImportDataCommand).RaiseCanExecuteChanged();
            }
        }

        private async Task DoPrevStep()
        {
            // Steps are moved by one enum value through the CurrentStep setter, so the navigation
            // flags and command states follow.
            await Task.Run(() => { CurrentStep = _currentStep - 1; });
        }

        private bool CanExecutePrev(object arg)
        {
            return _isPrevEnabled;
        }

        private async Task DoNextStep()
        {
            await Task.Run(() => { CurrentStep = _currentStep + 1; });
        }

        private bool CanExecuteNext(object arg)
        {
            return _isNextEnabled;
        }

        private async Task DoApply()
        {
            await ReloadCSVData(_csvText);
        }

        private bool CanExecuteApply(object arg)
        {
            // Apply is offered only when a file is loaded and none of the validated settings has
            // an error; OnErrorsChanged re-queries this command.
            return IsCSVLoaded && !HasErrors;
        }

        private async Task DoImportData()
        {
            IsBusy = true;

            try
            {
                // Each view model is copied into a new TransactionItem and added one at a time.
                // Rows flagged IsDuplicated are added as well, and rows added before a failure
                // stay in the database.
                foreach (var import in _importTransactions)
                {
                    var newTransaction = new TransactionItem
                    {
                        Amount = import.Amount,
                        CategoryId = import.CategoryId,
                        Date = import.Date,
                        DestinationAccountId = import.DestinationAccountId,
                        IsAmortization = import.IsAmortization,
                        RecurringId = import.RecurringId,
                        Remarks = import.Remarks
                    };

                    await GlobalData.DatabaseService.AddItemAsync(newTransaction);
                }

                // Other view models are told that the data changed only after every row has been
                // added.
                MessagingCenter.Send(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());

                await GlobalData.NotificationManager.Send(
                        AppResources.ImportDataString,
                        string.Format(AppResources.ImportSuccessString, _selectedFile)
                        );

                // Disables further imports of the same parsed data until DoSelectFile loads a file
                // again.
                _isDataImported = true;
                ((AsyncCommand)ImportDataCommand).RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool CanExecuteImport(object arg)
        {
            // Import is possible only when the current rows have not been imported yet and at
            // least one row resolved to a transaction.
            return !_isDataImported && (_importTransactions != null && _importTransactions.Count() > 0);
        }

        private async Task DoAddCategory(CategoryMapping categoryMapping)
        {
            _selectingCategoryMapping = categoryMapping;

            string navtoPage = "CategoryEditionPage";
            // The type filter is left out of the query when the mapping's type is All, so the edit
            // page receives no preset type.
            if (_selectingCategoryMapping.TransactionType != TransactionType.All)
            {
                navtoPage += $"?SelectedTransactionType={(int)_selectingCategoryMapping.TransactionType}";
            }

            await Shell.Current.GoToAsync(navtoPage);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A non-empty IsBack skips everything below except the PropertyChanged subscription.
            if (string.IsNullOrEmpty(IsBack))
            {
                // A valid account id from the query fixes the account and hides the account
                // selector. The account is looked up among the loaded accounts, so an unknown id
                // gives null.
                if (!string.IsNullOrEmpty(SelectedAccountId) && int.TryParse(SelectedAccountId, out int selectedId))
                {
                    GlobalData.AccountSelector.ShowAccountSelector = false;
                    GlobalData.AccountSelector.Account = GlobalData.AccountSelector.Accounts.FirstOrDefault(a => a.Id == selectedId);
                }

                if (!string.IsNullOrEmpty(SelectedCategoryId))
                {
                    if (int.TryParse(SelectedCategoryId, out int selectedCategoryId))
                    {
                        // Reached when a category page passes back SelectedCategoryId. The parent
                        // category is also loaded, so the mapping can show the full category path.
                        var categorySelected = await GlobalData.DatabaseService
                            .GetItemAsync(selectedCategoryId, ItemType.Category) as CategoryItem;

                        CategoryItem parentCategory = null;
                        if (categorySelected.ParentCategoryId.HasValue)
                            parentCategory = await GlobalData.DatabaseService
                                .GetItemAsync(categorySelected.ParentCategoryId.Value, ItemType.Category) as CategoryItem;

                        // Requires the mapping chosen in DoSelectCategory or DoAddCategory; it is
                        // kept across navigation in _selectingCategoryMapping. base.Initialize has
                        // rebuilt the list, so the pick goes to that CSV category's mapping in it.
                        CategoryMappings.First(c => c.CSVCategoryName == _selectingCategoryMapping.CSVCategoryName).Category = CategoriesHelper.GetCategoryViewModel(categorySelected, parentCategory);
                    }
                }
                else
                {
                    // With no category coming back, this is a fresh start: the stored settings
                    // supply the first character of the quote and separator strings, and the file
                    // is assumed to have a header row.
                    FieldQuote = SettingsService.FieldQuote[0];
                    FieldSeparator = SettingsService.FieldSeparator[0];
                    DateFormat = SettingsService.DateFormat;
                    ContainsFieldTitle = true;
                }
            }

            // Added AFTER setting default values in order to avoid double refresh
            PropertyChanged += ImportDataViewModel_PropertyChanged;
        }

        /// <summary>
        /// Unsubscribing here is paired with the subscription at the end of Initialize, so repeated
        /// visits do not stack handlers.
        /// </summary>
        public override async Task Finalize()
        {
            await base.Finalize();

            PropertyChanged -= ImportDataViewModel_PropertyChanged;
        }

        /// <summary>
        /// A change of the category or amount column changes which CSV categories exist and which
        /// sign each one has, so the mappings are rebuilt. Entering the Import step builds the
        /// transaction preview from the current mappings.
        /// </summary>
        private async void ImportDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedCategoryField) || e.PropertyName == nameof(SelectedAmountField))
            {
                await UpdateCategoryMappingsList();
            }
            else if (e.PropertyName == nameof(CurrentStep) && CurrentStep == ImportStep.Import)
            {
                await UpdateValidTransactionsList();
            }
        }

        /// <summary>
        /// Mappings are rebuilt after the base load, so they match the categories of the account
        /// that is currently selected.
        /// </summary>
        protected override async Task LoadData()
        {
            await base.LoadData();
            await UpdateCategoryMappingsList();
        }

        /// <summary>
        /// ApplySettingsCommand depends on HasErrors, so it is re-queried whenever the validation
        /// errors change.
        /// </summary>
        public override void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            base.OnErrorsChanged(sender, e);
            ((AsyncCommand)ApplySettingsCommand).RaiseCanExecuteChanged();
        }

        private async Task UpdateCategoryMappingsList()
        {
            var categoryMappings = new ObservableRangeCollection<CategoryMapping>();

            // With no account selected, the method returns before anything is assigned, and
            // CategoryMappings keeps its previous contents.
            if (GlobalData.AccountSelector == null || GlobalData.AccountSelector.Account == null)
            {
                return;
            }

            int accountId = GlobalData.AccountSelector.Account.Id;
            var categoryItems = await GlobalData.DatabaseService.GetCategories(false, accountId);
            var categories = categoryItems.GetCategoryViewModels();

            await Task.Run(() =>
            {
                // Both an amount column and a category column are needed, because each mapping
                // takes its transaction type from the sign of the row's amount.
                if (_selectedAmountField != null && _selectedCategoryField != null)
                {
                    foreach (IDictionary<string, string> row in _parsedData)
                    {
                        // Only when there is a selected category field then we insert them
                        if (!string.IsNullOrEmpty(_selectedCategoryField.FieldKey))
                        {
                            var csvCategoryName = row[_selectedCategoryField.FieldKey];

                            // The cell is normalized first so that a comma decimal separator
                            // parses under the invariant culture, for example "12,50" becomes
                            // 12.50.
                            var amountText = NormalizeAmount(row[_selectedAmountField.FieldKey]);

                            if (double.TryParse(amountText, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, CultureInfo.InvariantCulture, out double amount))
                            {
                                // Only a positive amount counts as income; zero and negative
                                // amounts give Expense. For example, -12.50 maps its category as
                                // Expense.
                                TransactionType type = amount > 0 ? TransactionType.Income : TransactionType.Expense;

                                // One mapping is kept for each distinct CSV name, compared with
                                // case, and the first row carrying that name decides the mapping's
                                // type. Rows whose amount does not parse add no mapping.
                                bool alreadyExists = categoryMappings.Any(c => c.CSVCategoryName == csvCategoryName);

                                if (!alreadyExists)
                                {
                                    CategoryItemViewModel targetCategory = null;

                                    // A name of the form "Parent:Child" is matched on both parent
                                    // and child name, ignoring case and spaces around the parts.
                                    // For example, "Food: Groceries" matches the child category
                                    // "groceries" under "food"; a name with two colons matches
                                    // nothing.
                                    if (csvCategoryName.Contains(":"))
                                    {
                                        var parts = csvCategoryName.Split(':');
                                        if (parts.Length == 2)
                                        {
                                            var parent = parts[0].Trim().ToLower();
                                            var subcategory = parts[1].Trim().ToLower();

                                            targetCategory = categories.FirstOrDefault(c => c.ParentCategoryName.ToLower() == parent && c.Name.ToLower() == subcategory.ToLower().Trim());
                                        }
                                    }
                                    else
                                    {
                                        // A name without a colon is matched on the category name
                                        // alone, ignoring case and surrounding spaces. The first
                                        // category with that name wins, whatever its parent.
                                        targetCategory = categories.FirstOrDefault(c => c.Name.ToLower() == csvCategoryName.ToLower().Trim());
                                    }

                                    // The mapping is kept even when no category matched; its
                                    // Category stays null until the user picks one.
                                    var mapping = new CategoryMapping(csvCategoryName, targetCategory);
                                    mapping.TransactionType = type;

                                    categoryMappings.Add(mapping);
                                }
                            }
                        }
                    }
                }
            });

            // The new list is assigned only once it is complete, so the bound view sees one
            // replacement instead of many additions.
            CategoryMappings = categoryMappings;
        }

        private async Task UpdateValidTransactionsList()
        {
            // Rebuilt from the parsed rows and the current field picks and mappings each time the
            // Import step is entered.
            _importTransactions = await GetTransactions(_parsedData);

            // Duplicate flags must be set before grouping, so that IsAnyDuplicated and the grouped
            // items read the final values.
            await UpdateTransactionsDuplicated();

            OnPropertyChanged(nameof(ImportMessage));
            OnPropertyChanged(nameof(UncategorizedMessage));
            OnPropertyChanged(nameof(UnsetRecordsCount));

            ((AsyncCommand)_importDataCommand).RaiseCanExecuteChanged();

            // The preview is grouped by date, and IsItemsEmpty and IsAnyDuplicated are then
            // derived from the same list.
            ValidTransactions = await GetDateItems(_importTransactions);

            OnPropertyChanged(nameof(ImportMessage));
            IsItemsEmpty = _importTransactions == null || _importTransactions.Count == 0;
            IsAnyDuplicated = _importTransactions != null && _importTransactions.Any(t => t.IsDuplicated);
        }


        private async Task UpdateTransactionsDuplicated()
        {
            // Existing transactions are fetched only for the date range that the import spans,
            // from the earliest to the latest imported date.
            if (_importTransactions != null && _importTransactions.Count > 0)
            {
                DateTime from, to;
                from = _importTransactions.Min(t => t.Date);
                to = _importTransactions.Max(t => t.Date);

                int accountId = GlobalData.AccountSelector.Account.Id;
                var dbTransactions = await GlobalData.DatabaseService.GetTransactions(accountId, from, to);

                // A row is marked duplicated when a stored transaction has the same date, category
                // and amount. ToList forces the Select to run, because the assignment inside it is
                // the whole point of the call.
                _ = _importTransactions.Select(import => import.IsDuplicated = dbTransactions.Any(t => t.Date == import.Date && t.CategoryId == import.CategoryId && t.Amount == import.Amount)).ToList();
            }
        }

        private async Task<ObservableRangeCollection<Grouping<DateTime, IDateItem>>> GetDateItems(IEnumerable<TransactionItemViewModel> transactions)
        {
            ObservableRangeCollection<Grouping<DateTime, IDateItem>> items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>();
            ObservableRangeCollection<IDateItem> dateItems = new ObservableRangeCollection<IDateItem>();
            // The view models are copied into an IDateItem collection so that they can be grouped
            // through that interface.
            dateItems.AddRange(transactions, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

            await Task.Run(() =>
            {
                // Groups are keyed by the exact Date value and ordered newest first. For example,
                // rows dated the 3rd, the 1st and the 3rd give two groups, the 3rd and then the
                // 1st.
                var grouped = from dateItem in dateItems
                              group dateItem by dateItem.Date into dateItemGroup
                              select new Grouping<DateTime, IDateItem>(dateItemGroup.Key, dateItemGroup);

                items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(grouped.OrderByDescending(s => s.Key));
            });
            return items;
        }

        private async Task<IList<TransactionItemViewModel>> GetTransactions(IEnumerable<IDictionary<string, string>> results)
        {
            // Returns an empty list, not null, when no rows have been parsed.
            IList<TransactionItemViewModel> transactions = new List<TransactionItemViewModel>();

            if (results != null)
            {
                foreach (var row in results)
                {
                    var transaction = new TransactionItem();

                    ImageSource image = null;
                    string categoryName = string.Empty;
                    string categoryParentName = string.Empty;
                    TransactionType transactionType = TransactionType.Expense;

                    try
                    {
                        // The field picks are read directly from their backing fields. An empty
                        // FieldKey means the None entry is selected and the column is ignored.
                        if (_selectedDateField != null && _selectedDateField.FieldKey != "" &&
                            DateTime.TryParseExact(row[_selectedDateField.FieldKey], _dateFormat, null, DateTimeStyles.None, out DateTime dateValue))
                        {
                            transaction.Date = dateValue;
                        }

                        // Only the magnitude of the amount is kept; the direction comes from the
                        // mapped category's TransactionType. For example, "-12,50" is stored as
                        // 12.5.
                        if (_selectedAmountField != null && _selectedAmountField.FieldKey != "")
                        {
                            var amountText = NormalizeAmount(row[_selectedAmountField.FieldKey]);
                            if (double.TryParse(amountText, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, CultureInfo.InvariantCulture, out double amountNumber))
                            {
                                transaction.Amount = Math.Abs(amountNumber);
                            }
                        }

                        if (_selectedRemarksField != null && _selectedRemarksField.FieldKey != "")
                        {
                            transaction.Remarks = row[_selectedRemarksField.FieldKey];
                        }

                        if (_selectedCategoryField != null && _selectedCategoryField.FieldKey != "")
                        {
                            var categoryMappingName = row[_selectedCategoryField.FieldKey];
                            // The mapping is looked up by exact CSV name. Any exception in this
                            // row, such as a missing key, is logged, and the row keeps the values
                            // set so far.
                            var categoryMapping = CategoryMappings.FirstOrDefault(c => c.CSVCategoryName == categoryMappingName);
                            var category = categoryMapping.Category;
                            if (category != null)
                            {
                                transaction.CategoryId = category.Id;
                                image = category.Image;
                                categoryName = category.Name;
                                categoryParentName = category.ParentCategoryName;
                                transactionType = category.TransactionType;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }

                    // A row is kept only when it has both a category and a parsed date; a date
                    // that was never set is still DateTime.MinValue, so the row is skipped.
                    if (transaction.CategoryId.HasValue && transaction.Date > DateTime.MinValue)
                    {
                        var transactionViewModel = new TransactionItemViewModel
                        {
                            CategoryId = transaction.CategoryId,
                            Remarks = transaction.Remarks,
                            CategoryImage = image,
                            CategoryName = categoryName,
                            ParentCategoryName = categoryParentName,
                            TransactionType = transactionType,
                            Date = transaction.Date,
                            Amount = transaction.Amount,
                            IsAmortization = transaction.IsAmortization,
                            DestinationAccountId = transaction.DestinationAccountId
                        };
                        transactions.Add(transactionViewModel);

                    }
                }
            }

            return transactions;
        }

        private async Task ReloadCSVData(string csvText)
        {
            if (csvText != null)
            {
                // Finds up to three newlines, each search starting one character after the last
                // one found. For "a\nb\nc\nd" the newlines are at 1, 3 and 5, so the sample is
                // "a\nb\nc"; with fewer than three newlines IndexOf returns -1 and the whole text
                // is shown.
                var pos = 0;

                for (var i = 0; i < 3 && pos >= 0 && pos < csvText.Length; i++)
                {
                    pos = csvText.IndexOf('\n', pos + 1);
                }

                SampleCSVText = pos < 0 ? csvText : csvText.Substring(0, pos);

                // Each row is a dictionary keyed by header name, or by column number when
                // ContainsFieldTitle says the file has no header row.
                _parsedData = await ParseData(csvText, _fieldSeparator, _fieldQuote);

                // Update the entries found
                RecordsFound = _parsedData != null ? _parsedData.Count() : 0;

                OnPropertyChanged(nameof(ImportMessage));

                // Matching runs after RecordsFound, so the column list is rebuilt from the first
                // row of the file just parsed.
                MatchFields();

                // Setting this last means that Next and Apply become available only once parsing
                // and field matching have finished.
                IsCSVLoaded = true;
            }
            else
            {
                IsCSVLoaded = false;
            }
        }

        private async Task<IEnumerable<IDictionary<string, string>>> ParseData(string data, char fieldSeparator, char fieldQuote)
        {
            // The current header, quote and separator settings are passed in, so DoApply can
            // reparse the same text with new settings.
            var parser = new CSVParser
            {
                HasHeaderRow = _containsFieldTitle,
                Quote = fieldQuote,
                Delimiter = fieldSeparator,
                RawText = data
            };

            return await parser.Parse();
        }

        /// <summary>
        /// Columns are offered from the keys of the first row, and each label shows a sample value;
        /// for example, the key Date with the value 01/02/2024 gives "Date (01/02/2024)". No empty
        /// row leaves the current field list unchanged.
        /// </summary>
        private void MatchFields()
        {
            if (_parsedData != null)
            {
                var firstLine = _parsedData.FirstOrDefault();
                if (firstLine != null)
                {
                    ImportFields = new ObservableRangeCollection<ImportFieldItem>();

                    foreach (string key in firstLine.Keys)
                    {
                        var newField = new ImportFieldItem()
                        {
                            FieldKey = key,
                            FieldText = key + " (" + firstLine[key] + ")",
                            FieldValue = firstLine[key]
                        };

                        ImportFields.Add(newField);
                    }

                    // The None entry goes first and has an empty key, which GetTransactions and
                    // UpdateCategoryMappingsList treat as no column chosen.
                    ImportFields.Insert(0, new ImportFieldItem()
                    {
                        FieldKey = string.Empty,
                        FieldValue = AppResources.NoneString,
                        FieldText = AppResources.NoneString
                    });

                    // The order matters: the category and remarks fallbacks in FindField skip the
                    // columns already chosen for date and amount. Setting the category and amount
                    // picks also raises PropertyChanged, which rebuilds the mappings.
                    SelectedDateField = FindField(TransactionField.Date, ImportFields);
                    SelectedAmountField = FindField(TransactionField.Amount, ImportFields);
                    SelectedCategoryField = FindField(TransactionField.Category, ImportFields);
                    SelectedRemarksField = FindField(TransactionField.Remarks, ImportFields);
                }
            }
        }

        private ImportFieldItem FindField(TransactionField type, ObservableRangeCollection<ImportFieldItem> data)
        {
            ImportFieldItem foundField = null;
            // A column is first matched by its key equal to the localized description of the
            // field, so a header must match that text exactly.
            string fieldName = GetEnumDescription(type);

            // First try by known name
            ImportFieldItem knownField = data.FirstOrDefault(d => d.FieldKey == fieldName);
            // Without a name match, each field type falls back to a check on the first-row value
            // in list order. Types without a fallback return null.
            if (knownField != null)
            {
                foundField = knownField;
            }
            else
            {
                // Try to find a date field
                if (type == TransactionField.Date)
                {
                    foreach (var field in data)
                    {
                        // The first column whose sample parses exactly with the current date
                        // format is taken.
                        if (DateTime.TryParseExact(field.FieldValue, _dateFormat, null, DateTimeStyles.None, out DateTime dateValue))
                        {
                            return field;
                        }
                    }
                }
                else if (type == TransactionField.Amount)
                {
                    // The first column whose sample parses as a number under the invariant culture
                    // is taken.
                    foreach (var field in data)
                    {
                        var valueText = NormalizeAmount(field.FieldValue);
                        if (double.TryParse(field.FieldValue, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, CultureInfo.InvariantCulture, out double value))
                        {
                            return field;
                        }
                    }
                }
                else if (type == TransactionField.Category)
                {
                    // Category and remarks fall back to the first entry in list order whose key
                    // differs from the keys of the fields already picked.
                    foreach (var field in data)
                    {
                        if (field.FieldKey != _selectedDateField?.FieldKey &&
                            field.FieldKey != _selectedAmountField?.FieldKey &&
                            field.FieldKey != _selectedAccountField?.FieldKey)
                        {
                            return field;
                        }
                    }
                }
                else if (type == TransactionField.Remarks)
                {
                    foreach (var field in data)
                    {
                        if (field.FieldKey != _selectedDateField?.FieldKey &&
                            field.FieldKey != _selectedAmountField?.FieldKey &&
                            field.FieldKey != _selectedAccountField?.FieldKey &&
                            field.FieldKey != _selectedCategoryField?.FieldKey)
                        {
                            return field;
                        }
                    }
                }
            }

            return foundField;
        }

        /// <summary>
        /// Month values give the month's full name in the current culture. Any other value gives
        /// the resource string keyed by the Description of its first attribute, or its plain name
        /// when it has no attributes.
        /// </summary>
        public string GetEnumDescription(Enum enumObj)
        {
            if (enumObj is Month)
            {
                // The current year is used only to build a valid date, because the output is just
                // the month name.
                DateTime dateTime = new DateTime(DateTime.Now.Year, (int)((Month)(object)enumObj), 1);
                return dateTime.ToString("MMMM");
            }
            else
            {
                object[] attributes = enumObj.GetType()
                    .GetField(enumObj.ToString()).GetCustomAttributes(false);

                if (attributes.Length == 0)
                    return enumObj.ToString();

                // Assumes that the first attribute is a DescriptionAttribute, and its Description
                // is used as a resource key, not as display text.
                DescriptionAttribute attrib = attributes[0] as DescriptionAttribute;

                return AppResources.ResourceManager.GetString(attrib.Description);
            }
        }

        /// <summary>
        /// Turns a loosely formatted amount into text that the invariant culture can parse, and
        /// returns "0" for null.
        /// </summary>
        private string NormalizeAmount(string value)
        {
            string result;

            if (value != null)
            {
                // Spaces are removed and commas become dots, so both kinds of separator are
                // handled the same way from here on.
                result = value.Trim().Replace(" ", "").Replace(",", ".");
                var decimalsplit = result.Split('.');

                // Only the last dot is kept as the decimal point, and the earlier ones are dropped
                // as grouping marks. For example, "1.234,56" becomes "1.234.56" and then
                // "1234.56", while "1,234" ends up as "1.234".
                if (decimalsplit.Count() > 1)
                {
                    var intvalue = String.Join("", decimalsplit.Take(decimalsplit.Count() - 1).ToArray());
                    result = $"{intvalue}.{decimalsplit.Last()}";
                }
            }
            else
            {
                // Null is read as zero so that the callers' parse succeeds.
                result = "0";
            }

            return result;
        }

    }
}
