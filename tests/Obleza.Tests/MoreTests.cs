/*
 * Drives the More tab and the tools it opens, export, import, backup, restore and erase, through
 * AppHarness. StartApp registers the Android storage service, starts the app and, when the
 * Balances route shows only a plain ContentPage, runs the data start that tab would run.
 * AddAccount seeds a fixed account whose two transactions fall on Day, and most assertions are
 * worked from those amounts. The OBLEZA_PICK_FILE environment variable supplies the file the
 * picker returns, and HOME is redirected for backups; each test that sets them resets them in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Selection;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Obleza.Views.Tools;
using Plugin.InAppBilling;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Obleza.Tests
{
    public class MoreTests
    {
        /// <summary>
        /// The second day of the current month. The dates the tests use, from Day minus one day to
        /// Day plus two days, stay in that month, and the export file is named by that month.
        /// </summary>
        static readonly DateTime Day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 2);

        /// <summary>
        /// Starts the app and does what the Balances tab's first visit does, where that tab is not
        /// in the build.
        /// </summary>
        static async Task<AppHarness> StartApp()
        {
            var harness = new AppHarness();
            // The storage service keeps the paths of the data folder it was made in.
            DependencyService.Register<IStorageService, Droid.Services.StorageService>();
            // The registration is made before Start, so the app starts with the Android storage
            // service in place.
            var app = await harness.Start();
            await AppHarness.WaitFor(() => app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
            // A plain ContentPage on the Balances route means that tab's real page did not load,
            // so its data start is run here instead.
            if (app.CurrentPage?.GetType() == typeof(ContentPage))
            {
                await GlobalData.InitializeCore();
                await GlobalData.Initialize();
            }
            await AppHarness.WaitFor(() => GlobalData.IsInitialized);
            return app;
        }

        /// <summary>
        /// An account with a Food (expense) and a Salary (income) category and two transactions.
        /// </summary>
        static async Task<int> AddAccount()
        {
            var db = GlobalData.DatabaseService;
            var account = new AccountItem { Name = "Bank", IsDefault = true };
            await db.AddItemAsync(account);
            var food = new CategoryItem { Name = "Food", AccountId = account.Id, TransactionType = TransactionType.Expense, IsActive = true };
            var salary = new CategoryItem { Name = "Salary", AccountId = account.Id, TransactionType = TransactionType.Income, IsActive = true };
            await db.AddItemAsync(food);
            await db.AddItemAsync(salary);
            // The quotes in this remark are what the CSV export test checks are doubled on output.
            await db.AddItemAsync(new TransactionItem { CategoryId = salary.Id, Date = Day, Amount = 1500, Remarks = "May \"pay\"" });
            // Amounts are stored positive, and the category's type gives the sign: 1500 income
            // minus 25.5 expense is the 1474.5 total the export shows.
            await db.AddItemAsync(new TransactionItem { CategoryId = food.Id, Date = Day, Amount = 25.5, Remarks = "Lunch" });
            GlobalData.ActiveAccount = await db.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();
            // The screens showing the data reload it before the user goes on.
            await AppHarness.WaitForIdle();
            return account.Id;
        }

        static async Task<int> CountTransactions(int accountId)
        {
            // A window of one year on each side of Day counts every transaction the tests add.
            return (await GlobalData.DatabaseService.GetTransactions(accountId, Day.AddYears(-1), Day.AddYears(1))).Count();
        }

        [Fact]
        public async Task MoreTabShowsVersionAccountItemsAndLinks()
        {
            await using var app = await StartApp();
            var vm = await app.GoTo<MoreViewModel>("//MorePage");
            await AppHarness.WaitFor(() => !vm.IsLoadingAccount && vm.LoggedAccount != null);

            // With no signed-in account, the account line shows the not-connected text.
            Assert.Equal("1.0", vm.Version);
            Assert.Equal(AppResources.NotConnectedString, vm.LoggedAccount);

            foreach (var (page, route) in new[] { (ManagementPage.Accounts, "AccountsPage"), (ManagementPage.Categories, "CategoriesPage"),
                (ManagementPage.Reminders, "RecurringsPage"), (ManagementPage.Budgets, "BudgetsPage"), (ManagementPage.Loans, "LoansPage"),
                (ManagementPage.AccountImages, "AccountImagesPage"), (ManagementPage.CategoryImages, "CategoryImagesPage") })
            {
                // The management pages come with the parts that own them.
                if (typeof(MoreViewModel).Assembly.GetType("Obleza.Views.ItemManagement." + route) != null)
                {
                    await AppHarness.Run(vm.NavigateToManagementCommand, page);
                    Assert.Equal(route, app.CurrentPage.GetType().Name);
                    await app.Shell.GoToAsync("//MorePage");
                }
            }
            foreach (var (command, page) in new[] { (vm.NavigateToExportCommand, typeof(ExportDataPage)), (vm.NavigateToImportCommand, typeof(ImportDataPage)) })
            {
                await AppHarness.Run(command);
                Assert.IsType(page, app.CurrentPage);
                await app.Shell.GoToAsync("//MorePage");
            }
            await AppHarness.Run(vm.NavigateToSettingsCommand);
            Assert.EndsWith("/SettingsPage", app.Shell.CurrentState.Location.OriginalString);
            await app.Shell.GoToAsync("//MorePage");

            // Email.Composed and Browser.Opened record what the app asked to send and open. The
            // last three links must be opened in the order of the three commands.
            await AppHarness.Run(vm.MailToCommand);
            Assert.Contains("contact@valrilin.com", Email.Composed.Last().To);
            await AppHarness.Run(vm.NavigateToValrilinCommand);
            await AppHarness.Run(vm.NavigateToFacebookCommand);
            await AppHarness.Run(vm.NavigateToInstagramCommand);
            Assert.Equal(new[] { "https://www.valrilin.com", "https://www.facebook.com/valrilin", "https://www.instagram.com/valrilin" }, Browser.Opened.TakeLast(3));

            // A pack bought on another device shows as a purchased tile once purchases are restored.
            Assert.Empty(vm.InAppPurchases);
            // The purchase is registered only for this check and cleared in finally, so later
            // tests start with nothing bought.
            CrossInAppBilling.AddTestPurchase("budgetspack");
            try
            {
                await AppHarness.Run(vm.RestorePurchasesCommand);
                Assert.True(vm.InAppPurchases.Single(p => p.Product.ProductId == "budgetspack").IsPurchased);
            }
            finally
            {
                CrossInAppBilling.ClearTestPurchases();
            }
        }

        [Fact]
        public async Task ExportWritesCsvWithSeparatorAndQuoteAndAWorkbook()
        {
            await using var app = await StartApp();
            await AddAccount();
            var vm = await app.GoTo<ExportDataViewModel>("ExportDataPage");
            // The category filter lists the account's categories
            Assert.Equal(2, (await AppHarness.Rows(app.CurrentPage)).Count(r => r.BindingContext is ViewModels.DataDisplay.CategoryItemViewModel));

            // Export waits for the data step to list items
            Assert.False(vm.ExportToCSVCommand.CanExecute(null));

            vm.FieldSeparator = ";";
            vm.FieldQuote = "\"";
            // The data step loads the two transactions, and only then can the export run.
            await AppHarness.Run(vm.GoToDataCommand);
            Assert.Equal(2, vm.ExportItems.Count);
            Assert.Equal(1474.5, vm.TotalBalance);

            await AppHarness.Run(vm.ExportToCSVCommand);
            var folder = Path.Combine(app.DataFolder, "sdcard", "Android", "data", "OblezaDroid", "files", "Documents", "OblezaExport");
            // A month export is named by the month and year of Day.
            var lines = File.ReadAllLines(Path.Combine(folder, $"Obleza {Day:MMMM yyyy}.csv"));
            // The chosen separator joins the columns, and every header name is wrapped in the
            // chosen quote.
            Assert.Equal("\"Date\";\"AccountName\";\"TransactionType\";\"CategoryName\";\"Amount\";\"Remarks\"", lines[0]);
            // The salary row starts with the quoted short date and ends with its category, amount
            // and remark. The remark's inner quotes are doubled, so May "pay" is written as "May
            // ""pay""".
            Assert.Contains(lines, l => l.StartsWith("\"" + Day.ToString("d")) && l.EndsWith(";\"Salary\";\"1500\";\"May \"\"pay\"\"\""));

            // The grid is found in the page's layout and passed to the Excel export, which reads
            // its rows.
            var grid = ((StackLayout)((Grid)((ContentPage)app.CurrentPage).Content).Children[0]).Children.OfType<SfDataGrid>().Single();
            await vm.ExportToExcel(grid);
            // The workbook is written under a different folder than the CSV file.
            using var workbook = new XLWorkbook(Path.Combine(app.DataFolder, "sdcard", "OblezaExport", $"Obleza {Day:MMMM yyyy}.xlsx"));
            var sheet = workbook.Worksheets.First();
            Assert.Equal("CategoryName", sheet.Cell(1, 4).GetString());
            // Column 5 holds the amount, signed by type: the expense shows as -25.5. The values
            // are sorted because the row order is not fixed.
            Assert.Equal(new[] { -25.5, 1500 }, new[] { sheet.Cell(2, 5).GetDouble(), sheet.Cell(3, 5).GetDouble() }.OrderBy(a => a));
        }

        [Fact]
        public async Task ImportReadsAPickedCsvAndAddsItsTransactions()
        {
            await using var app = await StartApp();
            var accountId = await AddAccount();
            var file = Path.Combine(app.DataFolder, "bank.csv");
            // A comma-separated file with a header row. The quoted 'Bread, milk' keeps its comma
            // inside one field, and Groceries matches no existing category.
            File.WriteAllText(file, $"Date,Amount,Category,Remarks\n{Day.AddDays(1):dd/MM/yyyy},-12.30,Food,'Bread, milk'\n{Day.AddDays(2):dd/MM/yyyy},-40,Food,Dinner\n{Day.AddDays(2):dd/MM/yyyy},-7,Groceries,Eggs\n");
            Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", file);
            try
            {
                var vm = await app.GoTo<ImportDataViewModel>("ImportDataPage");
                await AppHarness.Run(vm.LoadCSVFileCommand);
                // The three data lines give three records, and each field is matched to the header
                // column of the same name.
                Assert.Equal(3, vm.RecordsFound);
                Assert.Equal(new[] { "Date", "Amount", "Category", "Remarks" },
                    new[] { vm.SelectedDateField, vm.SelectedAmountField, vm.SelectedCategoryField, vm.SelectedRemarksField }.Select(f => f.FieldKey));
                // There is one mapping per distinct CSV category, Food and Groceries, and Food
                // comes first, mapped to the existing category of the same name.
                await AppHarness.WaitFor(() => vm.CategoryMappings?.Count == 2);
                Assert.Equal("Food", vm.CategoryMappings[0].Category.Name);

                // The category picked for a CSV category with no match lands on its mapping
                var rows = await AppHarness.Rows(app.CurrentPage);
                // Tapping the Groceries mapping row runs SelectCategoryCommand with that mapping,
                // which opens the category picker.
                await AppHarness.Tap(rows.Single(r => r.BindingContext == vm.CategoryMappings.Single(m => m.CSVCategoryName == "Groceries")), vm.SelectCategoryCommand);
                var picker = await app.ViewModel<CategorySelectionViewModel>();
                // The picker's groups are flattened with each group's key placed before its
                // members, so Food is found whether it is a key or a member.
                await AppHarness.Run(picker.SelectedCommand, picker.Categories.SelectMany(g => g.Prepend(g.Key)).First(c => c.Name == "Food"));
                // Picking returns to the import page, whose view model is fetched again before it
                // is read.
                vm = await app.ViewModel<ImportDataViewModel>();
                Assert.Equal("Food", vm.CategoryMappings.Single(m => m.CSVCategoryName == "Groceries").Category?.Name);

                while (vm.CurrentStep != ImportStep.Import)
                {
                    await AppHarness.Run(vm.NextStepCommand);
                }
                // The import is allowed only after the final step is reached and the command
                // becomes executable, so the test waits for it.
                await AppHarness.WaitFor(() => vm.ImportDataCommand.CanExecute(null));
                await AppHarness.Run(vm.ImportDataCommand);

                var imported = (await GlobalData.DatabaseService.GetTransactions(accountId, Day.AddDays(1), Day.AddDays(2))).OrderBy(t => t.Date).ThenBy(t => t.Amount).ToList();
                // Sorted by date and then by amount, the imported amounts are stored positive:
                // 12.3 on Day+1, then 7 and 40 on Day+2, Groceries having been mapped to Food.
                Assert.Equal(new[] { 12.3, 7, 40 }, imported.Select(t => t.Amount));
                // The surrounding single quotes are removed and the comma is kept.
                Assert.Equal("Bread, milk", imported[0].Remarks);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", null);
            }
        }

        [Fact]
        public async Task BackupIsRestoredOverLaterChanges()
        {
            await using var app = await StartApp();
            var accountId = await AddAccount();
            // The device's documents folder, where the head keeps backups.
            var home = Environment.GetEnvironmentVariable("HOME");
            // Pointing HOME at the data folder puts the backup under its Documents folder; the old
            // value is restored afterwards.
            Environment.SetEnvironmentVariable("HOME", app.DataFolder);
            Directory.CreateDirectory(Path.Combine(app.DataFolder, "Documents"));
            try
            {
                var vm = await app.GoTo<MoreViewModel>("//MorePage");
                await AppHarness.Run(vm.CreateBackupCommand);
                // Single checks that exactly one backup archive was written.
                var backup = Directory.GetFiles(Path.Combine(app.DataFolder, "Documents", "OblezaExport"), "obleza_backup_*.zip").Single();

                // A third transaction is added after the backup, so a restore that works must
                // bring the count back to 2.
                await GlobalData.DatabaseService.AddItemAsync(new TransactionItem { CategoryId = (await GlobalData.DatabaseService.GetCategories(false, accountId)).First().Id, Date = Day, Amount = 9 });
                Assert.Equal(3, await CountTransactions(accountId));

                Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", backup);
                await AppHarness.Run(vm.RestoreBackupCommand);
                Assert.Equal(2, await CountTransactions(accountId));
                // After the restore the active account is set again, to the restored Bank account.
                Assert.Equal("Bank", GlobalData.ActiveAccount.Name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", null);
            }
        }

        [Fact]
        public async Task EraseAllDataAsksFirstAndThenEmptiesBothDatabases()
        {
            await using var app = await StartApp();
            var accountId = await AddAccount();
            // An image is stored in the second database so the erase can be checked on both
            // databases.
            await GlobalData.ImageDatabaseService.AddItemAsync(new ImageItem { IsAccountImage = true, ImageIndex = 1, ImageData = new byte[] { 1 }, ImageFormat = "png" });
            var vm = await app.GoTo<MoreViewModel>("//MorePage");

            // Declining the confirmation leaves every transaction in place.
            app.AnswerAlerts(false);
            await AppHarness.Run(vm.EraseAllDataCommand);
            Assert.Equal(2, await CountTransactions(accountId));

            app.AnswerAlerts(true);
            await AppHarness.Run(vm.EraseAllDataCommand);
            Assert.Equal(AppResources.EraseAllDataString, NoRendererPlatform.Alerts.Last().Title);
            Assert.Empty(await GlobalData.DatabaseService.GetAccounts(true));
            Assert.Equal(0, await CountTransactions(accountId));
            Assert.Empty(await GlobalData.ImageDatabaseService.GetAccountImages());
            Assert.Null(GlobalData.ActiveAccount);
            // With every account erased, no account is active and the welcome flow is on again.
            Assert.True(GlobalData.IsWelcomeActive);
        }

        [Fact]
        public async Task ImportReadsTheFirstLineAsDataWhenTheFileHasNoHeaderRow()
        {
            await using var app = await StartApp();
            await AddAccount();
            var file = Path.Combine(app.DataFolder, "noheader.csv");
            File.WriteAllText(file, $"{Day:dd/MM/yyyy},-12.30,Food\n{Day:dd/MM/yyyy},-40,Food\n");
            Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", file);
            try
            {
                var vm = await app.GoTo<ImportDataViewModel>("ImportDataPage");
                await AppHarness.Run(vm.LoadCSVFileCommand);
                // By default the first line is read as a header, so only the second line counts as
                // a record.
                Assert.Equal(1, vm.RecordsFound);

                vm.ContainsFieldTitle = false;
                await AppHarness.Run(vm.ApplySettingsCommand);
                // Turning the header setting off and applying it re-reads the file: both lines
                // become records, and the columns get numbered names, with the amount matched to
                // the second column.
                Assert.Equal(2, vm.RecordsFound);
                Assert.Equal("Column 2", vm.SelectedAmountField.FieldKey);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", null);
            }
        }

        [Fact]
        public async Task ARangeExportIsNamedByItsDates()
        {
            await using var app = await StartApp();
            await AddAccount();
            var vm = await app.GoTo<ExportDataViewModel>("ExportDataPage");
            vm.PeriodType = PeriodType.Range;
            vm.FromDate = Day.AddDays(-1);
            vm.ToDate = Day.AddDays(1);

            await AppHarness.Run(vm.GoToDataCommand);
            await AppHarness.Run(vm.ExportToCSVCommand);

            var folder = Path.Combine(app.DataFolder, "sdcard", "Android", "data", "OblezaDroid", "files", "Documents", "OblezaExport");
            // A range export is named by its first and last dates; its three lines are the header
            // and the two transactions on Day.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, $"Obleza {Day.AddDays(-1):yyyyMMdd}-{Day.AddDays(1):yyyyMMdd}.csv")).Length);
        }

        [Fact]
        public async Task RestoreKeepsTheDataWhenThePickIsCancelledOrTheFileIsNoBackup()
        {
            await using var app = await StartApp();
            var accountId = await AddAccount();
            var vm = await app.GoTo<MoreViewModel>("//MorePage");

            // With no pick file set the picker returns nothing, and the restore changes no data.
            await AppHarness.Run(vm.RestoreBackupCommand);
            Assert.Equal(2, await CountTransactions(accountId));

            var file = Path.Combine(app.DataFolder, "other.zip");
            File.WriteAllText(file, "not a zip");
            Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", file);
            try
            {
                // A file that is not a zip archive is not restored, so the data and the active
                // account stay as they were.
                await AppHarness.Run(vm.RestoreBackupCommand);
                Assert.Equal(2, await CountTransactions(accountId));
                Assert.Equal("Bank", GlobalData.ActiveAccount.Name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBLEZA_PICK_FILE", null);
            }
        }
    }
}
