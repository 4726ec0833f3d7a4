/*
 * Wraps one SQLite file, chosen by a TargetDatabase value, behind async methods that read and
 * write finance records: accounts, categories, recurrings and their exclusions, budgets,
 * transactions and sync bookkeeping. Many public methods first await Init, which opens the
 * connection only while the db field is null, creates the tables and keeps the connection for
 * later calls. Close and Init share two flags, so a close that arrives during initialization is
 * carried out when Init finishes. Balance and forecast methods add up the results of several
 * summing queries, and GetBalanceEvolution walks the range one day at a time, adding signed
 * amounts. The synchronization regions select rows by their IsSynced flag or by a SyncID above the
 * caller's last marker, and insert key-change, sync and relation records.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Models.KeyChanges;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.Services
{
    /// <summary>
    /// Each instance owns at most one open connection, to the file for the TargetDatabase it was
    /// built with; the table set created in Init also depends on that target.
    /// </summary>
    public class DatabaseService
    {
        /// <summary>
        /// Open connection, or null before the first Init, after Close, or when the storage service
        /// could not be resolved. Methods that skip Init dereference it directly, so they expect it
        /// to be open already.
        /// </summary>
        SQLiteAsyncConnection db;
        /// <summary>
        /// Passed to the storage service to pick the file path, and tested in Init to decide which
        /// extra tables to create.
        /// </summary>
        private TargetDatabase _targetDatabase;
        /// <summary>
        /// True while Init runs; Close checks it so it never closes the connection while Init is
        /// still creating tables on it.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Set by Close. When Close arrives during initialization, Init's finally block sees this
        /// flag and closes the connection itself once it is done.
        /// </summary>
        private bool _isCloseRequested;
        /// <summary>
        /// Opens nothing; the connection is created lazily by the first call to Init.
        /// </summary>
        public DatabaseService(TargetDatabase targetDatabase)
        {
            _targetDatabase = targetDatabase;
        }
        /// <summary>
        /// Gives callers the raw connection; it is null whenever the service is not open.
        /// </summary>
        public SQLiteAsyncConnection DB => db;

        /// <summary>
        /// Initializes the database connection and, if needed, creates the tables.
        /// </summary>
        public async Task Init()
        {
            // Resets any earlier close request, so only a Close made while this call runs can make
            // the finally block close the connection.
            _isCloseRequested = false;
            _isInitializing = true;
            try
            {
                #region Try
                // Only the first call, or the first call after Close, does real work; later calls
                // pass straight through to the finally block.
                if (db == null)
                {
                    // The path comes from the platform's IStorageService registration; if none is
                    // registered, db stays null and callers that use db without checking it will
                    // throw.
                    var storageService = DependencyService.Get<IStorageService>();
                    if (storageService != null)
                    {
                        var dbPath = storageService.GetDatabasePath(_targetDatabase);
                        // Dates are stored as text, which the queries' date() comparisons read.
                        db = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: false);

                        // CreateTableAsync creates each table when absent and adds columns for new
                        // mapped properties, so running this on every open also upgrades an
                        // existing file.
                        await db.CreateTableAsync<AccountItem>();
                        await db.CreateTableAsync<CategoryItem>();
                        await db.CreateTableAsync<RecurringItem>();
                        await db.CreateTableAsync<RecurringExclusionItem>();
                        await db.CreateTableAsync<BudgetItem>();
                        await db.CreateTableAsync<TransactionItem>();
                        await db.CreateTableAsync<SyncItem>();

                        // Runs after the Recurrings table is known to exist, so a file whose
                        // CategoryId column was created NOT NULL is rebuilt before any query uses
                        // it.
                        await CheckRecurringsTable(db);

                        // Local files also keep the LocalToSyncRelations map between local ids and
                        // sync ids; the CloudSync file instead keeps one key-change table per item
                        // type.
                        if (_targetDatabase == TargetDatabase.Local || _targetDatabase == TargetDatabase.LocalSync)
                        {
                            await db.CreateTableAsync<LocalToSyncRelationItem>();
                        }
                        else if (_targetDatabase == TargetDatabase.CloudSync)
                        {
                            await db.CreateTableAsync<AccountItemKeyChange>();
                            await db.CreateTableAsync<CategoryItemKeyChange>();
                            await db.CreateTableAsync<BudgetItemKeyChange>();
                            await db.CreateTableAsync<RecurringItemKeyChange>();
                            await db.CreateTableAsync<RecurringExclusionItemKeyChange>();
                            await db.CreateTableAsync<TransactionItemKeyChange>();
                        }
                    }
                }
                #endregion Try
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a caller cannot tell a failed Init from a
                // successful one except by db being null or tables missing.
                Serilog.Log.Error(ex.Message);
            }
            finally
            {
                _isInitializing = false;
                // Honors a Close that ran while the awaits above were pending, since Close left
                // the connection open in that case.
                if (_isCloseRequested && db != null)
                {
                    await db.CloseAsync();
                    db = null;
                }
            }
        }

        /// <summary>
        /// Reads the column list of Recurrings from SQLite's table info; if CategoryId is marked
        /// NOT NULL (notnull == 1), the table is rebuilt. A missing column gives null, which is not
        /// equal to 1, so nothing happens.
        /// </summary>
        private async Task CheckRecurringsTable(SQLiteAsyncConnection db)
        {
            try
            {
                var tableColumns = await db.GetTableInfoAsync("Recurrings");
                if (tableColumns != null)
                {
                    var isNotNull = tableColumns.FirstOrDefault(t => t.Name == "CategoryId")?.notnull == 1;
                    if (isNotNull)
                    {
                        await UpdateRecurringsTableDefinition(db);
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Rows are read into memory before the drop, because dropping discards them; the table is
        /// then recreated from the current RecurringItem mapping and the rows are inserted again
        /// inside one transaction.
        /// </summary>
        private async Task UpdateRecurringsTableDefinition(SQLiteAsyncConnection db)
        {
            try
            {
                var existingRecurrings = await db.Table<RecurringItem>().ToListAsync();
                await db.DropTableAsync<RecurringItem>();
                await db.CreateTableAsync<RecurringItem>();
                await db.InsertAllAsync(existingRecurrings, true);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Close the database connection
        /// </summary>
        public async Task Close()
        {
            // While Init is running the connection is left open, and the flag set below makes Init
            // close it when it finishes.
            if (db != null && !_isInitializing)
            {
                await db.CloseAsync();
                db = null;
            }
            // Set even when the connection was closed here; the next Init clears it before opening
            // again.
            _isCloseRequested = true;
        }

        /// <summary>
        /// Clear all Sync markers from the local database
        /// </summary>
        public async Task ClearLocalSyncStatus()
        {
            // The statements run one by one with no enclosing transaction, so if one fails the
            // earlier ones stay applied and the rest are skipped, with the error only logged.
            try
            {
                await Init();
                var sqlCommand = String.Empty;

                // Every item in the six data tables is marked as never synced and loses its sync
                // id, so a later sync treats all of it as new.
                sqlCommand = "Update Accounts set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                sqlCommand = "Update Categories set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                sqlCommand = "Update Recurrings set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                sqlCommand = "Update RecurringExclusions set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                sqlCommand = "Update Budgets set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                sqlCommand = "Update Transactions set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(sqlCommand);

                // Empties the relation and sync tables and resets their AUTOINCREMENT counters in
                // sqlite_sequence, so the next rows inserted there get ids starting again at 1.
                sqlCommand = "delete from 'LocalToSyncRelations'";
                await db.ExecuteAsync(sqlCommand);
                sqlCommand = "update sqlite_sequence set seq=0 where name = 'LocalToSyncRelations'";
                await db.ExecuteAsync(sqlCommand);
                sqlCommand = "delete from 'Syncs'";
                await db.ExecuteAsync(sqlCommand);
                sqlCommand = "update sqlite_sequence set seq=0 where name = 'Syncs'";
                await db.ExecuteAsync(sqlCommand);

                // VACUUM rebuilds the database file so the space freed by the deletions above is
                // returned.
                sqlCommand = "VACUUM";
                await db.ExecuteAsync(sqlCommand);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Delete every item of the local database
        /// </summary>
        public async Task DeleteAllData()
        {
            // Rows are removed for good, unlike DeleteItem, which only flags them. Dependent
            // tables are emptied before the tables they refer to. There is no try/catch, so errors
            // reach the caller.
            await Init();

            await db.DeleteAllAsync<TransactionItem>();
            await db.DeleteAllAsync<BudgetItem>();
            await db.DeleteAllAsync<RecurringExclusionItem>();
            await db.DeleteAllAsync<RecurringItem>();
            await db.DeleteAllAsync<CategoryItem>();
            await db.DeleteAllAsync<AccountItem>();
            await db.DeleteAllAsync<SyncItem>();
            await db.DeleteAllAsync<LocalToSyncRelationItem>();
        }

        /// <summary>
        /// Retrieves an item from the database
        /// </summary>
        /// <param name="id">The id of the item to be retrieved</param>
        /// <param name="itemType">The type of the item to be retrieved</param>
        public async Task<IModelBase> GetItemAsync(int id, ItemType itemType)
        {
            #region GetItemAsync
            // Loan and Recurring both read from the RecurringItem table. An id with no matching
            // row, or an ItemType with no case here, returns null. There is no Init call, so db
            // must already be open.
            IModelBase item = null;
            switch (itemType)
            {
                case ItemType.Account:
                    item = await db.Table<AccountItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Category:
                    item = await db.Table<CategoryItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Budget:
                    item = await db.Table<BudgetItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Exclusion:
                    item = await db.Table<RecurringExclusionItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Loan:
                    item = await db.Table<RecurringItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Recurring:
                    item = await db.Table<RecurringItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                case ItemType.Transaction:
                    item = await db.Table<TransactionItem>().Where(a => a.Id == id).FirstOrDefaultAsync();
                    break;
                default:
                    break;
            }
            return item;
            #endregion GetItemAsync
        }

        /// <summary>
        /// Saves a new item in the database
        /// </summary>
        /// <returns>The database ID of the created item.</returns>
        public async Task<int> AddItemAsync(IModelBase item)
        {
            #region AddItemAsync
            // Zero is returned when the insert throws, so a 0 result tells the caller the item was
            // not saved.
            int itemIdResult = 0;
            if (db == null)
            {
                await Init();
            }
            try
            {
                // For an auto-increment key, sqlite-net writes the new key back into item.Id on
                // insert, and that value is what gets returned.
                await db.InsertAsync(item);
                itemIdResult = item.Id;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return itemIdResult;
            #endregion AddItemAsync
        }

        /// <summary>
        /// Updates a existing item in the database
        /// </summary>
        /// <returns>The database ID of the updated item.</returns>
        public async Task<int> UpdateItemAsync(IModelBase item)
        {
            #region UpdateItemAsync
            // UpdateAsync matches the row by primary key. The method returns item.Id even when no
            // row matched, and 0 only when an exception was thrown and logged.
            int itemIdResult = 0;
            if (db == null)
            {
                await Init();
            }
            try
            {
                await db.UpdateAsync(item);
                itemIdResult = item.Id;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return itemIdResult;
            #endregion
        }

        /// <summary>
        /// Delete an item from the database
        /// </summary>
        /// <param name="id">The id of the item to be deleted</param>
        /// <param name="itemType">The type of the item to be deleted</param>
        public async Task DeleteItem(int id, ItemType itemType)
        {
            #region DeleteTransaction
            // Deletion is soft: the row is read, flagged by SetDeleted and written back, so it
            // stays in the table. If GetItemAsync finds no row, item is null and SetDeleted
            // throws.
            if (db == null)
            {
                await Init();
            }

            var item = await GetItemAsync(id, itemType);
            SetDeleted(item);
            await db.UpdateAsync(item);
            #endregion DeleteTransaction
        }

        /// <summary>
        /// Sets an item to "Deleted" mode
        /// </summary>
        private void SetDeleted(IModelBase item)
        {
            // Copying Id into DeletedId and clearing IsSynced puts the item into the GetUnsynced*
            // results, so the next sync sends the deletion.
            item.DeletedId = item.Id;
            item.IsDeleted = true;
            item.IsSynced = false;
        }

        #region Accounts

        /// <summary>
        /// Retrieve all accounts from the database
        /// </summary>
        /// <param name="includeDeleted">Indicates if include deleted accounts in the query or not</param>
        /// <returns>Accounts</returns>
        public async Task<IEnumerable<AccountItem>> GetAccounts(bool includeDeleted)
        {
            #region GetAccounts
            // Always returns a list, empty if Init could not open the connection, so callers need
            // no null check.
            IEnumerable<AccountItem> accounts = null;

            await Init();

            if (db != null)
            {
                // When includeDeleted is true the first operand already holds for every row, so
                // deleted accounts are returned as well; results are sorted by Name.
                var query = db.Table<AccountItem>().Where(a => includeDeleted == true || a.IsDeleted == false).OrderBy(a => a.Name);
                if (query != null)
                {
                    accounts = await query.ToListAsync();
                }
            }

            if (accounts == null)
            {
                accounts = new List<AccountItem>();
            }
            return accounts;
            #endregion GetAccounts
        }

        /// <summary>
        /// Retrieve the current active account
        /// </summary>
        /// <returns>Active account</returns>
        public async Task<AccountItemViewModel> GetActiveAccount()
        {
            #region GetActiveAccount
            await Init();

            AccountImageIndexToImageSourceConverter accountImageConverter = new AccountImageIndexToImageSourceConverter();
            AccountItemViewModel account = null;
            // Prefers the non-deleted account marked IsDefault. If there is none, falls back to
            // the first non-deleted account the query returns, with no explicit order. Returns
            // null only when no non-deleted account exists.
            var accountModel = await db.Table<AccountItem>().Where(a => a.IsDeleted == false && a.IsDefault == true).FirstOrDefaultAsync();

            if (accountModel == null)
            {
                accountModel = await db.Table<AccountItem>().Where(a => a.IsDeleted == false).FirstOrDefaultAsync();
            }

            if (accountModel != null)
            {
                // Copies only the fields the view model needs and turns the stored ImageIndex into
                // an ImageSource through the converter.
                account = new AccountItemViewModel
                {
                    Id = accountModel.Id,
                    Name = accountModel.Name,
                    IsSynced = accountModel.IsSynced,
                    Image = (ImageSource)accountImageConverter.Convert(accountModel.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                    AccountType = accountModel.AccountType,
                    Reconcile = accountModel.Reconcile
                };
            }
            return account;
            #endregion GetActiveAccount
        }

        /// <summary>
        /// Counts non-deleted accounts without calling Init, so the connection must already be
        /// open.
        /// </summary>
        public async Task<bool> IsAnyAccountCreated()
        {
            #region GetActiveAccount
            var sqlCommand = "select count (*) from Accounts c where c.IsDeleted = false ";
            var accountsCount = await db.ExecuteScalarAsync<int>(sqlCommand);
            return accountsCount > 0;
            #endregion
        }

        /// <summary>
        /// Retrieve the total transactions for a account, according to the transaction type.
        /// </summary>
        /// <param name="transactionType">The transaction type</param>
        public async Task<double> GetAccountTotal(int accountId, TransactionType transactionType)
        {
            #region GetAccountTotal
            await Init();

            var transactions = new List<TransactionItem>();

            // todayEnd is the last second of today: if today is day D, tomorrow is D+1 at 00:00:00
            // and todayEnd is D at 23:59:59, so rows dated later in the future are left out.
            var tomorrow = DateTime.Today.AddDays(1);
            var todayEnd = tomorrow.AddSeconds(-1);

            // First part: the amounts of categorized transactions whose category belongs to this
            // account and has the requested type. The amounts are summed as stored, with no sign
            // applied here.
            var sqlCommand = "select t.* from Transactions t inner join Categories c on t.CategoryId = c.Id ";
            sqlCommand += $"where t.IsDeleted = false and t.CategoryId IS NOT NULL and c.TransactionType = {(int)transactionType} ";
            sqlCommand += $"and c.AccountId = {accountId} and t.Date <= ? ";

            transactions = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);

            double ret = transactions.Sum(t => t.Amount);

            var totalOthers = 0d;

            // Income adds transfers that arrive in this account. Any other type adds transfers
            // that leave it, plus payments linked to recurrings owned by the account.
            if (transactionType == TransactionType.Income)
            {
                sqlCommand = "select * from Transactions where IsDeleted = false ";
                sqlCommand += $"and DestinationAccountId == {accountId} and Date <= ? ";
                var transfers = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);
                var totalDestination = transfers.Sum(t => t.Amount);
                totalOthers += totalDestination;
            }
            else
            {
                sqlCommand = "select * from Transactions where IsDeleted = false ";
                sqlCommand += $"and SourceAccountId == {accountId} and Date <= ? ";
                var transfers = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);
                var totalSources = transfers.Sum(t => t.Amount);
                totalOthers += totalSources;

                // The left join to Recurrings, together with the RecurringId and r.AccountId
                // tests, keeps only payments tied to a recurring of this account.
                sqlCommand = "select * from Transactions t left join Recurrings r on t.RecurringId = r.Id ";
                sqlCommand += $"where t.IsDeleted = false and t.RecurringId is not null and r.AccountId = {accountId} ";
                sqlCommand += "and Date <= ? ";
                var loans = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);
                var totalLoans = loans.Sum(t => t.Amount);
                totalOthers += totalLoans;
            }

            // Example: categorized expenses 120, outgoing transfers 30 and payments 50 give 200
            // for the Expense call.
            ret += totalOthers;
            return ret;
            #endregion GetAccountTotal
        }

        /// <summary>
        /// Retrieve the total transactions for a account in the future, according to the transaction type.
        /// </summary>
        /// <param name="transactionType">The transaction type</param>
        public async Task<double> GetAccountForecastTransactions(int accountId, TransactionType transactionType)
        {
            #region GetAccountTransactions
            // Works like GetAccountTotal but with Date later than todayEnd, so it totals
            // transactions dated after today. Its non-income branch has no query for
            // recurring-linked payments.
            await Init();

            double ret = 0;
            var transactions = new List<TransactionItem>();

            var tomorrow = DateTime.Today.AddDays(1);
            var todayEnd = tomorrow.AddSeconds(-1);

            var sqlCommand = "select t.* from Transactions t inner join Categories c on t.CategoryId = c.Id ";
            sqlCommand += $"where t.IsDeleted = false and t.CategoryId IS NOT NULL and c.TransactionType = {(int)transactionType} ";
            sqlCommand += $"and c.AccountId = {accountId} and t.Date > ? ";

            transactions = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);

            double totalTransactions = transactions.Sum(t => t.Amount);

            if (transactionType == TransactionType.Income)
            {
                sqlCommand = "select * from Transactions where IsDeleted = false ";
                sqlCommand += $"and DestinationAccountId == {accountId} and Date > ? ";
                var transfers = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);
                var totalDestination = transfers.Sum(t => t.Amount);
                ret = totalTransactions + totalDestination;
            }
            else
            {
                sqlCommand = "select * from Transactions where IsDeleted = false ";
                sqlCommand += $"and SourceAccountId == {accountId} and Date > ? ";
                var transfers = await db.QueryAsync<TransactionItem>(sqlCommand, todayEnd);
                var totalSources = transfers.Sum(t => t.Amount);
                ret = totalTransactions + totalSources;
            }

            return ret;
            #endregion GetAccountTransactions
        }

        /// <summary>
        /// accountId must have a value; .Value throws on null. The two awaited totals cover
        /// categorized and transfer transactions dated after today.
        /// </summary>
        public async Task<double> GetAccountForecast(int? accountId, double actualBalance, IEnumerable<RecurringItemViewModel> currentMonthRecurrings)
        {
            double forecast = 0;
            double projectedIncome = 0;
            double projectedExpense = 0;

            var futureIncome = await GetAccountForecastTransactions(accountId.Value, TransactionType.Income);
            var futureExpense = await GetAccountForecastTransactions(accountId.Value, TransactionType.Expense);

            await Task.Run(() =>
            {
                // Projected income counts only Reminder recurrings that have a category, are of
                // type Income and are not marked paid; IsPaid != true also lets a null IsPaid
                // through.
                projectedIncome = currentMonthRecurrings
                                .Where(r => r.RecurringType == RecurringType.Reminder
                                && r.CategoryId != null && r.TransactionType == TransactionType.Income && r.IsPaid != true)
                                .Sum(r => r.EstimatedAmount);

                // Projected expense counts unpaid Loan recurrings, plus unpaid recurrings of any
                // type that have a category and are of type Expense.
                projectedExpense = currentMonthRecurrings.Where(r => (r.RecurringType == RecurringType.Loan || (r.CategoryId != null && r.TransactionType == TransactionType.Expense)) && r.IsPaid != true)
                                .Sum(r => r.EstimatedAmount);

                // Example: actual 1000, projected income 200, projected expense 300, future income
                // 50 and future expense 80 give 1000 + 200 - 300 + 50 - 80 = 870.
                forecast = actualBalance + projectedIncome - projectedExpense + futureIncome - futureExpense;
            });

            return forecast;
        }

        /// <summary>
        /// Verify is the balance of a account is (up to date) synchronized
        /// </summary>
        public async Task<bool> GetIsBalanceNotSynced(int accountId)
        {
            await Init();

            // The left join keeps transfers with no category, so a transaction counts when its
            // category belongs to the account or the account is its source or destination. Deleted
            // rows are not filtered out; SetDeleted clears IsSynced, so a pending deletion also
            // reports the balance as not synced.
            var sqlCommand = "select count (*) from Transactions t left join Categories c on t.CategoryId = c.Id  ";
            sqlCommand += $"where t.IsSynced = false and (c.AccountId = {accountId} or t.DestinationAccountId = {accountId} " +
                $"or t.SourceAccountId = {accountId})";
            var unsyncedTransactionsCount = await db.ExecuteScalarAsync<int>(sqlCommand);
            return unsyncedTransactionsCount > 0;
        }

        #endregion

        #region Categories

        /// <summary>
        /// Retrieves all categories from the database
        /// </summary>
        /// <param name="includeDeleted">Indicates if include deleted categories in the query or not</param>
        /// <returns>Categories</returns>
        public async Task<IEnumerable<CategoryItem>> GetCategories(bool includeDeleted)
        {
            #region GetCategories
            await Init();

            // Covers every account. When includeDeleted is true the first operand already holds
            // for every row, so deleted categories are returned as well.
            var categories = await db.Table<CategoryItem>().Where(a => includeDeleted == true || a.IsDeleted == false).ToListAsync();

            return categories;
            #endregion GetCategories
        }

        /// <summary>
        /// Same as the overload above, narrowed to one account.
        /// </summary>
        public async Task<IEnumerable<CategoryItem>> GetCategories(bool includeDeleted, int accountId)
        {
            #region GetCategories
            await Init();

            var categories = await db.Table<CategoryItem>().Where(a => a.AccountId == accountId && (includeDeleted == true || a.IsDeleted == false)).ToListAsync();

            return categories;
            #endregion GetCategories
        }

        public async Task<IEnumerable<CategoryItem>> GetParentCategories(TransactionType transactionType, int accountId)
        {
            await Init();

            // Top-level categories only (ParentCategoryId null), excluding deleted ones, for one
            // account and one transaction type.
            var categories = await db.Table<CategoryItem>().Where(a =>
                a.AccountId == accountId &&
                a.IsDeleted == false &&
                a.ParentCategoryId == null &&
                a.TransactionType == transactionType).ToListAsync();

            return categories;
        }

        /// <summary>
        /// Retrieves default categories
        /// </summary>
        /// <returns>Default categories.</returns>
        public async Task<IEnumerable<Grouping<CategoryItem, CategoryItem>>> GetDefaultCategoriesAsync()
        {
            #region GetDefaultCategoriesAsync
            // Builds the default category tree from localized resources without touching the
            // database; the caller decides whether to save it.
            IList<Grouping<CategoryItem, CategoryItem>> categories = new List<Grouping<CategoryItem, CategoryItem>>();

            await Task.Run(() =>
            {
                List<CategoryResource> resources = new List<CategoryResource>()
                    {
                        new CategoryResource() {TransactionType=TransactionType.Income, ResourceName="DefaultIncomeCategoriesSalaryString" },
                        new CategoryResource() {TransactionType=TransactionType.Income, ResourceName="DefaultIncomeCategoriesOtherString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesEducationString"},
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesFoodString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesHealthString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesHouseholdOperationString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesHouseholdString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesHousingString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesRecreationString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesTransportString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesUtilitiesString" },
                        new CategoryResource() {TransactionType=TransactionType.Expense, ResourceName="DefaultExpenseCategoriesPetsString" },
                    };

                foreach (var resource in resources)
                {
                    IList<CategoryItem> subCategories = new List<CategoryItem>();
                    // Each resource string is read as a main category entry, then an optional ':'
                    // and a comma-separated list of subcategory entries; each entry is parsed by
                    // GetCategoryFromString. Example: "7|A:8|B,9|C" yields main A with image 7 and
                    // subcategories B and C.
                    var strData = AppResources.ResourceManager.GetString(resource.ResourceName).Split(':');

                    // Any parsing failure (a missing resource, or a malformed or non-numeric image
                    // index) throws inside Task.Run and reaches the caller through the await.
                    var mainCategory = GetCategoryFromString(strData[0].Trim(), resource.TransactionType);

                    if (strData.Length > 1)
                    {
                        var splitSubCategories = strData[1].Trim().Split(',');
                        for (int index = 0; index < splitSubCategories.Length; index++)
                        {
                            var subCategory = GetCategoryFromString(splitSubCategories[index], resource.TransactionType);
                            // A non-null ParentCategoryId makes these rows count as subcategories
                            // in the queries that test ParentCategoryId against null; the real
                            // parent id is not known until the main category is saved.
                            subCategory.ParentCategoryId = 0;
                            subCategories.Add(subCategory);
                        }
                    }
                    categories.Add(new Grouping<CategoryItem, CategoryItem>(mainCategory, subCategories));
                }
            });
            return categories;
            #endregion GetDefaultCategoriesAsync
        }

        private CategoryItem GetCategoryFromString(string categoryDataString, TransactionType transactionType)
        {
            #region GetCategoryFromString
            // Expects "imageIndex|name"; int.Parse throws on a non-numeric index and a missing '|'
            // makes splitData[1] throw. Both fields are trimmed, so spaces around the separators
            // are allowed.
            var splitData = categoryDataString.Split('|');
            var imageId = int.Parse(splitData[0].Trim());
            var name = splitData[1].Trim();

            return new CategoryItem
            {
                IsActive = true,
                IsDefault = true,
                IsFavorite = false,
                ImageIndex = imageId,
                Name = name,
                ParentCategoryId = null,
                TransactionType = transactionType,
                IsDeleted = false,
                IsSynced = false,
                SyncID = 0,
                PreviousName = name,
                PrevParentCategoryId = null,
                PrevTransactionType = transactionType
            };
            #endregion GetCategoryFromString
        }
        #endregion

        #region Recurrings
        /// <summary>
        /// Retrieves all recurrings from a account
        /// </summary>
        /// <param name="accountId">Account Id</param>
        /// <returns>All recurrings</returns>
        public async Task<IEnumerable<RecurringItem>> GetRecurrings(int accountId)
        {
            #region GetRecurrings
            await Init();

            var sqlCommand = string.Empty;
            // The left join lets loans without a category still match. Category-based recurrings
            // need a non-deleted category in this account, while loans match on their own
            // AccountId and RecurringType. Deleted recurrings are excluded in both cases.
            sqlCommand = "select r.* from Recurrings r left join Categories c on r.CategoryId = c.Id where r.IsDeleted = false and ";
            sqlCommand += $"((c.IsDeleted = false and c.AccountId = {accountId}) or ";
            sqlCommand += $"(r.AccountId = {accountId} and r.RecurringType = {(int)RecurringType.Loan} ))";

            var recurrings = await db.QueryAsync<RecurringItem>(sqlCommand);

            return recurrings;
            #endregion GetRecurrings
        }

        public async Task<Double> GetLastPaidAmountAsync(RecurringItemViewModel recurring)
        {
            var firstDay = recurring.Date;
            var lastDay = recurring.Date;

            // Builds the period just before recurring.Date for the bill's frequency; the sum below
            // is then taken over that period.
            switch (recurring.Frequency)
            {
                case BillFrequency.Annual:
                    // Annual uses the whole previous calendar year, whatever the month of
                    // recurring.Date.
                    firstDay = new DateTime(recurring.Date.Year - 1, 1, 1);
                    lastDay = new DateTime(recurring.Date.Year - 1, 12, 31, 23, 59, 59);
                    break;
                case BillFrequency.Fortnightly:
                    // Steps back 14 days, then back to the Monday of that week: DayOfWeek gives
                    // Sunday 0, mapped to 7, and minus 1 gives the days since Monday. Example: a
                    // Wednesday has value 3, so it moves back 2 days; the period then runs 14 days
                    // from that Monday.
                    firstDay = recurring.Date.AddDays(-14);
                    var dayweek = (int)firstDay.DayOfWeek;
                    if (dayweek == 0) dayweek = 7;
                    dayweek--;
                    firstDay = firstDay.AddDays(-dayweek);
                    lastDay = firstDay.AddDays(14).AddSeconds(-1);
                    break;
                case BillFrequency.Weekly:
                    // Same Monday alignment as Fortnightly, over a single week that starts 7 days
                    // before recurring.Date.
                    firstDay = recurring.Date.AddDays(-7);
                    dayweek = (int)firstDay.DayOfWeek;
                    if (dayweek == 0) dayweek = 7;
                    dayweek--;
                    firstDay = firstDay.AddDays(-dayweek);
                    lastDay = firstDay.AddDays(7).AddSeconds(-1);
                    break;
                case BillFrequency.Custom:
                    // Period of FrequencyDays days ending one second before recurring.Date.
                    // Example: with 10 days, lastDay is Date minus 1 s and firstDay is lastDay
                    // minus 10 days plus 1 s, which is Date minus 10 days.
                    lastDay = recurring.Date.AddSeconds(-1);
                    firstDay = lastDay.AddDays((double)recurring.FrequencyDays * (-1)).AddSeconds(1);
                    break;
                case BillFrequency.Monthly:
                    // Previous calendar month: a Date in month M gives the first second of M-1
                    // through the last second of M-1. Bimonthly, Quarterly and Semiannual do the
                    // same over 2, 3 and 6 months.
                    var month = recurring.Date.AddMonths(-1);
                    firstDay = new DateTime(month.Year, month.Month, 1);
                    lastDay = firstDay.AddMonths(1).AddSeconds(-1);
                    break;
                case BillFrequency.Bimonthly:
                    month = recurring.Date.AddMonths(-2);
                    firstDay = new DateTime(month.Year, month.Month, 1);
                    lastDay = firstDay.AddMonths(2).AddSeconds(-1);
                    break;
                case BillFrequency.Quarterly:
                    month = recurring.Date.AddMonths(-3);
                    firstDay = new DateTime(month.Year, month.Month, 1);
                    lastDay = firstDay.AddMonths(3).AddSeconds(-1);
                    break;
                case BillFrequency.Semiannual:
                    month = recurring.Date.AddMonths(-6);
                    firstDay = new DateTime(month.Year, month.Month, 1);
                    lastDay = firstDay.AddMonths(6).AddSeconds(-1);
                    break;
                // An unlisted frequency leaves both bounds at recurring.Date, so only transactions
                // dated on that same day fall in the range.
                default:
                    break;
            }

            var sqlCommand = string.Empty;

            // A Reminder is matched through its category, since its payments carry the CategoryId;
            // other types are matched by transactions linked directly through RecurringId.
            if (recurring.RecurringType == RecurringType.Reminder)
            {
                sqlCommand = $"select sum (t.Amount) from Transactions t left join Categories c on t.CategoryId = c.Id where t.IsDeleted = false ";
                sqlCommand += $"and t.CategoryId = {recurring.CategoryId} ";
                sqlCommand += $"and t.Date BETWEEN date(?) and date(?)";
            }
            else
            {
                sqlCommand = $"select sum (t.Amount) from Transactions t where t.IsDeleted = false ";
                sqlCommand += $"and t.RecurringId = {recurring.Id} ";
                sqlCommand += $"and t.Date BETWEEN date(?) and date(?)";
            }

            // date() cuts both bounds to their day, and a stored value that includes a time sorts
            // after its bare day, so whole days are compared. Adding one second turns lastDay's
            // 23:59:59 into the next day, which brings all of lastDay's own day into the range.
            // There is no Init call here.
            var total = await db.ExecuteScalarAsync<double>(sqlCommand, firstDay, lastDay.AddSeconds(1));

            return total;
        }

        public async Task<IEnumerable<RecurringExclusionItem>> GetExclusions(int recurringId)
        {
            #region GetRecurringExclusions
            await Init();
            // Only non-deleted exclusions of the given recurring.
            var exclusions = await db.Table<RecurringExclusionItem>().Where(r => r.IsDeleted == false && r.RecurringId == recurringId).ToListAsync();
            return exclusions;
            #endregion
        }

        public async Task<IEnumerable<RecurringItem>> GetLoans(int accountId)
        {
            #region GetLoans
            await Init();
            // Non-deleted recurrings of type Loan owned directly by the account.
            var loans = await db.Table<RecurringItem>().Where(a =>
                a.IsDeleted == false &&
                a.RecurringType == RecurringType.Loan &&
                a.AccountId == accountId).ToListAsync();

            return loans;
            #endregion GetLoans
        }

        public async Task<Double> GetLoanTotalAmortization(int loanId)
        {
            #region GetLoanTotal
            await Init();
            double total = 0;
            try
            {
                // Sums the loan's amortization transactions. SUM over no rows is NULL, which the
                // scalar read returns as 0; errors are logged and also give 0.
                var sqlCommand = "select sum (t.Amount) from Transactions t ";
                sqlCommand += $"where t.IsDeleted = false and t.RecurringId = {loanId} and t.IsAmortization = true";

                total = await db.ExecuteScalarAsync<double>(sqlCommand);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return total;
            #endregion GetLoanTotal
        }

        public async Task<Double> GetLoanTotalPaid(int loanId)
        {
            #region GetLoanTotalPaid
            await Init();
            double total = 0;
            try
            {
                // Sums every non-deleted transaction linked to the loan, amortizations included.
                var sqlCommand = "select sum (t.Amount) from Transactions t ";
                sqlCommand += $"where t.IsDeleted = false and t.RecurringId = {loanId}";

                total = await db.ExecuteScalarAsync<double>(sqlCommand);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return total;
            #endregion GetLoanTotalPaid
        }

        public async Task<int> GetPaymentsDone(int loanId)
        {
            #region GetLoanTotalPaid
            await Init();
            int count = 0;
            try
            {
                // Counts the loan's non-amortization transactions, which is the number of regular
                // payments made.
                var sqlCommand = "select count (*) from Transactions t ";
                sqlCommand += $"where t.IsDeleted = false and t.IsAmortization = false and t.RecurringId = {loanId}";

                count = await db.ExecuteScalarAsync<int>(sqlCommand);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return count;
            #endregion GetLoanTotalPaid
        }
        #endregion Recurrings

        #region Transactions

        /// <summary>
        /// Retrieve all transactions from an account, withing a specified period
        /// </summary>
        public async Task<IEnumerable<TransactionItem>> GetTransactions(int accountId, DateTime startDate, DateTime endDate)
        {
            #region GetTransactions
            await Init();

            // Left joins let one query match transactions by category, by recurring (loan
            // payments), or as transfers from or to this account.
            var sqlCommand = "select t.* from Transactions t left join Categories c on t.CategoryId = c.Id left join Recurrings r on t.RecurringId = r.Id ";
            sqlCommand += $"where t.IsDeleted = false and (c.AccountId = {accountId} or r.AccountId = {accountId} ";
            sqlCommand += $"or t.SourceAccountId = {accountId} or t.DestinationAccountId = {accountId} )";
            // endDate becomes 23:59:59 of its day, and the bound below adds one second, so the
            // upper limit is the next day and the end day's own transactions are included;
            // startDate's whole day is included through date().
            endDate = endDate.Date.AddDays(1).AddSeconds(-1);
            sqlCommand += "and t.Date BETWEEN date(?) and date(?) order by t.Date";


            return await db.QueryAsync<TransactionItem>(sqlCommand, startDate, endDate.AddSeconds(1));

            #endregion GetTransactions
        }

        /// <summary>
        /// Retrieve the total transactions for a account, according to the transaction type and month of a specific date.
        /// </summary>
        public async Task<double> GetMonthTotalAsync(DateTime date, TransactionType transactionType, int accountId)
        {
            #region GetMonthTotalAsync
            // The full calendar month of date, from its first second to its last.
            var firstDayOfMonth = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
            var lastDayOfMonth = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);

            // For the current month the range is capped at the end of today, so transactions dated
            // later this month are left out. Example: on the 10th, the range ends on the 10th at
            // 23:59:59.
            if (date.Month == DateTime.Today.Month && date.Year == DateTime.Today.Year)
            {
                var tomorrow = DateTime.Today.AddDays(1);
                lastDayOfMonth = tomorrow.AddSeconds(-1);
            }

            var total = await GetDateRangeTotalAsync(firstDayOfMonth, lastDayOfMonth, transactionType, accountId);

            return total;
            #endregion GetMonthTotalAsync
        }

        private async Task<double> GetInitialBalance(int accountId)
        {
            #region GetInitialBalance
            await Init();
            var sqlCommand = string.Empty;
            // Summing over the single row filtered by Id turns a missing or deleted account into 0
            // instead of NULL.
            sqlCommand = $"select sum(InitialBalance) from Accounts a where a.IsDeleted = false and a.Id = {accountId}";

            var total = await db.ExecuteScalarAsync<double>(sqlCommand);

            return total;
            #endregion GetInitialBalance
        }

        /// <summary>
        /// Retrieve the total balance to (including) the date.
        /// </summary>
        public async Task<double> GetBalanceToDate(DateTime date, int accountId)
        {
            #region GetBalanceToDate
            // Initial balance plus income minus expense, where GetTotalToDate counts only
            // transactions dated strictly before date.
            var incomeTotal = await GetTotalToDate(TransactionType.Income, date, accountId);
            var expenseTotal = await GetTotalToDate(TransactionType.Expense, date, accountId);
            var initial = await GetInitialBalance(accountId);

            return initial + incomeTotal - expenseTotal;
            #endregion GetBalanceToDate
        }

        private async Task<double> GetTotalToDate(TransactionType transactionType, DateTime date, int accountId)
        {
            #region GetTotalToDate
            await Init();

            double total = 0;
            try
            {
                // Each OR branch pairs a matching rule with a constant comparison on the requested
                // type, so only the branches for that type can match. Categorized rows use their
                // category's type, recurring-linked payments and outgoing transfers count as
                // Expense, and incoming transfers count as Income.
                var sqlCommand = "select sum (t.Amount) from Transactions t left join Categories c on t.CategoryId = c.Id left join Recurrings r on t.RecurringId = r.Id ";
                // datetime() turns the bound parameter back into date-time text before the string
                // comparison with the stored dates.
                sqlCommand += "where t.IsDeleted = false and t.Date < datetime(?) and ";
                sqlCommand += $"((t.CategoryId is not null and c.AccountId = {accountId} and c.TransactionType = {(int)transactionType}) or ";
                sqlCommand += $"(t.RecurringId is not null and r.AccountId = {accountId} and {(int)transactionType} = {(int)TransactionType.Expense}) or ";
                sqlCommand += $"(t.SourceAccountId = {accountId} and {(int)transactionType} = {(int)TransactionType.Expense}) or ";
                sqlCommand += $"(t.DestinationAccountId = {accountId} and {(int)transactionType} = {(int)TransactionType.Income}))";

                total = await db.ExecuteScalarAsync<double>(sqlCommand, date);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return total;
            #endregion GetTotalToDate
        }

        /// <summary>
        /// Retrieve the total transactions for a account, according to the transaction type, within a date range.
        /// </summary>
        public async Task<double> GetDateRangeTotalAsync(DateTime startDate, DateTime endDate, TransactionType transactionType, int accountId)
        {
            #region GetMonthTotalAsync
            await Init();

            double total = 0;
            try
            {
                // Same grouping as GetTotalToDate, except transfers are counted only when
                // CategoryId is null, and the range uses whole days: date() on both bounds, with
                // one second added so endDate's own day is included. Failures are logged and
                // return 0.
                var sqlCommand = "select sum (t.Amount) from Transactions t left join Categories c on t.CategoryId = c.Id left join Recurrings r on t.RecurringId = r.Id where t.IsDeleted = false ";
                sqlCommand += "and t.Date BETWEEN date(?) and date(?) and ";
                sqlCommand += $"((t.CategoryId is not null and c.TransactionType = {(int)transactionType} and c.AccountId = {accountId}) or ";
                sqlCommand += $"(t.CategoryId is null and (({(int)transactionType} = {(int)TransactionType.Expense} and t.SourceAccountId = {accountId}) or ";
                sqlCommand += $"({(int)transactionType} = {(int)TransactionType.Income} and t.DestinationAccountId = {accountId}))) or ";
                sqlCommand += $"(t.RecurringId is not null and r.AccountId = {accountId} and {(int)transactionType} = {(int)TransactionType.Expense}))";

                total = await db.ExecuteScalarAsync<double>(sqlCommand, startDate, endDate.AddSeconds(1));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return total;
            #endregion GetMonthTotalAsync
        }

        /// <summary>
        /// Retrieve the total balance evolution to (including) the date range defined.
        /// </summary>
        public async Task<Dictionary<DateTime, double>> GetBalanceEvolution(
            DateTime startDate, 
            DateTime endDate, 
            int accountId, 
            IEnumerable<RecurringItemViewModel> monthRecurrings, 
            IEnumerable<TransactionItemViewModel> transactions = null)
        {
            #region GetMonthTotalAsync
            // The running balance starts from everything dated before startDate, so the first
            // entry adds startDate's own transactions to it.
            var monthInitialBalance = await GetBalanceToDate(startDate, accountId);

            await Init();

            var balances = new Dictionary<DateTime, double>();

            // Reads accounts through the shared GlobalData service rather than this instance; they
            // are only needed to build view models when none were passed in.
            var accounts = await GlobalData.DatabaseService.GetAccounts(true);

            // Callers that already hold the transaction view models pass them in to save the three
            // loads and the conversion.
            if (transactions == null)
            {
                var transactionModels = await GetTransactions(accountId, startDate, endDate);
                var categories = await GetCategories(true, accountId);
                var rec = await GetRecurrings(accountId);
                transactions = await TransactionsHelper.GetTransactionViewModels(accountId, transactionModels, categories, rec, accounts);
            }

            // Both lists are grouped by day so each loop step can pick that day's items;
            // recurrings are keyed by their full Date and matched on the day part.
            var groupedTransactions = transactions.GroupBy(t => t.Date.Date);
            var groupedRecurrings = monthRecurrings.GroupBy(r => r.Date);

            var currentDate = startDate.Date;

            double currentBalance = monthInitialBalance;

            // Adds one entry for every day from startDate to endDate inclusive, so days without
            // activity repeat the previous balance. Example: start 100, day 1 expense 30 gives 70;
            // day 2 income 50 and an unpaid recurring expense of 20 give 100.
            while (currentDate <= endDate.Date)
            {
                var transactionsToAdd = groupedTransactions.FirstOrDefault(g => g.Key.Date == currentDate);
                
                if (transactionsToAdd != null)
                {
                    foreach (var t in transactionsToAdd)
                    {
                        double amount = GetTransactionAmount(t, accountId);
                        currentBalance += amount;
                    }
                }
                var recurringsToAdd = groupedRecurrings.FirstOrDefault(g => g.Key.Date == currentDate);

                if (recurringsToAdd != null)
                {
                    // Recurrings already marked paid are skipped, because their payments are
                    // counted among the transactions.
                    foreach (var vm in recurringsToAdd.Where(r => r.IsPaid != true))
                    {
                        double amount = GetRecurringAmount(vm);
                        currentBalance += amount;
                    }
                }
                // Keys are distinct because currentDate advances one day per step, so Add never
                // throws on a duplicate.
                balances.Add(currentDate, currentBalance);
                currentDate = currentDate.AddDays(1);
            }

            return balances;
            #endregion GetMonthTotalAsync
        }

        /// <summary>
        /// Returns the estimated amount, negative for an expense or a loan and positive otherwise.
        /// </summary>
        private double GetRecurringAmount(RecurringItemViewModel recurring)
        {
            double ret = recurring.EstimatedAmount;
            if (recurring.TransactionType == TransactionType.Expense || recurring.RecurringType == RecurringType.Loan)
            {
                ret *= -1;
            }
            return ret;
        }

        /// <summary>
        /// Flips the sign for money leaving the account: expenses, loan payments, amortizations,
        /// and transfers whose destination is another account. Example: a transfer of 40 gives -40
        /// for its source account and +40 for its destination account.
        /// </summary>
        private double GetTransactionAmount(TransactionItemViewModel transaction, int accountId)
        {
            double ret = transaction.Amount;
            if (transaction.TransactionType == TransactionType.Expense || (transaction.TransactionType == TransactionType.Transfer &&
                transaction.DestinationAccountId != accountId) || transaction.TransactionType == TransactionType.Loan || transaction.TransactionType == TransactionType.LoanAmortization)
            {
                ret *= -1;
            }
            return ret;
        }
        #endregion Transactions

        #region Budgets

        /// <summary>
        /// Retrieves all active budgets from the database
        /// </summary>
        /// <param name="accountId">Account identifier</param>
        /// <returns>Active Budgets</returns>
        public async Task<IEnumerable<BudgetItem>> GetBudgets(int accountId)
        {
            #region GetBudgets
            await Init();

            var sqlCommand = string.Empty;

            // The inner join keeps only budgets whose category is not deleted and belongs to the
            // account.
            sqlCommand = "select b.* from Budgets b inner join Categories c on b.CategoryId = c.Id ";
            sqlCommand += $"where b.IsDeleted = false and c.IsDeleted = false and c.AccountId = {accountId}";

            var budgets = await db.QueryAsync<BudgetItem>(sqlCommand);

            return budgets;
            #endregion
        }

        public async Task<double> GetDateRangeBudgetExpense(int budgetCategoryId, DateTime startDate, DateTime endDate, bool isMainCategory)
        {
            #region GetDateRangeBudgetExpense
            await Init();
            // Stretches the range to whole days: from the start of startDate's day to 23:59:59 on
            // endDate's day, with one second added in the bound below so that day is included.
            var rangeStart = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            var rangeEnd = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

            var sqlCommand = string.Empty;

            // A main category's budget also counts transactions of its direct subcategories, those
            // whose ParentCategoryId is the budget category; deeper levels are not followed.
            if (isMainCategory)
            {
                sqlCommand = $"select sum (t.Amount) from Transactions t left join Categories c on t.CategoryId = c.Id where t.IsDeleted = false ";
                sqlCommand += $"and (t.CategoryId = {budgetCategoryId} or c.ParentCategoryId = {budgetCategoryId}) ";
                sqlCommand += $"and t.Date BETWEEN date(?) and date(?)";
            }
            else
            {
                sqlCommand = $"select sum (t.Amount) from Transactions t left join Categories c on t.CategoryId = c.Id where t.IsDeleted = false ";
                sqlCommand += $"and t.CategoryId = {budgetCategoryId} ";
                sqlCommand += $"and t.Date BETWEEN date(?) and date(?)";
            }

            var total = await db.ExecuteScalarAsync<double>(sqlCommand, rangeStart, rangeEnd.AddSeconds(1));

            return total;
            #endregion GetDateRangeBudgetExpense
        }
        #endregion Budgets

        #region Synchronization

        public async Task<int> GetMaxSyncId()
        {
            #region GetMaxSyncId
            var ret = 0;
            await Init();
            // Returns the highest SyncId in Syncs. If that is NULL, because the table is empty or
            // no row has a SyncId, it falls back to the highest Id, which the scalar read turns
            // into 0 for an empty table.
            var sqlCommand = "select Max(SyncId) from Syncs";
            var maxSyncId = await db.ExecuteScalarAsync<int?>(sqlCommand);
            if (maxSyncId != null)
            {
                ret = (int)maxSyncId;
            }
            else
            {
                sqlCommand = "select Max(Id) from Syncs";
                ret = await db.ExecuteScalarAsync<int>(sqlCommand);
            }
            return ret;
            #endregion
        }

        public async Task<bool> GetIsSyncNeeded()
        {
            #region GetIsSyncNeeded
            await Init();
            var sqlCommand = string.Empty;
            bool ret = false;
            try
            {
                // Queries all six data tables even after a match. An exception stops the loop and
                // is logged, and the result then reflects only the tables checked before it.
                var tables = new List<string>() { "Transactions", "Accounts", "Categories", "Recurrings", "Budgets", "RecurringExclusions" };
                foreach (var table in tables)
                {
                    sqlCommand = $"select Count(*) from {table} " + "WHERE IsSynced = false";
                    if (await db.ExecuteScalarAsync<int>(sqlCommand) > 0)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message);
            }
            return ret;
            #endregion GetIsSyncNeeded
        }

        public async Task<int?> GetMaxId(string table)
        {
            #region GetMaxId
            await Init();
            // Doubling any embedded quote keeps the table name a single quoted identifier. An
            // empty table gives NULL, which the int read turns into 0, so this method never
            // returns null.
            var sqlCommand = $"select Max(Id) from \"{table?.Replace("\"", "\"\"")}\"";
            var maxId = await db.ExecuteScalarAsync<int>(sqlCommand);

            return maxId;
            #endregion GetMaxId
        }

        public async Task<int> CountUnsyncedItems()
        {
            #region GetIsSyncNeeded

            // Adds up the unsynced rows across the six data tables. There is no Init call, so the
            // connection must already be open.
            var tables = new List<string>() { "Transactions", "Accounts", "Categories", "Recurrings", "Budgets", "RecurringExclusions" };
            var sqlCommand = string.Empty;

            var count = 0;
            foreach (var table in tables)
            {
                sqlCommand = $"select Count(*) from {table} " + "WHERE IsSynced = false";
                var subCount = await db.ExecuteScalarAsync<int>(sqlCommand);
                count += subCount;
            }

            return count;
            #endregion GetIsSyncNeeded
        }


        public async Task<int> CountToBeSyncedItems(int lastSyncId)
        {
            #region GetIsSyncNeeded

            var tables = new List<string>() { "Transactions", "Accounts", "Categories", "Recurrings", "Budgets", "RecurringExclusions" };
            var sqlCommand = string.Empty;

            var count = 0;
            foreach (var table in tables)
            {
                // Counts rows whose SyncID is above the caller's marker, meaning rows received
                // after that sync, across the same six tables.
                sqlCommand = $"select Count(*) from {table}" + $" WHERE SyncID > {lastSyncId}";
                var subCount = await db.ExecuteScalarAsync<int>(sqlCommand);
                count += subCount;
            }

            return count;
            #endregion GetIsSyncNeeded
        }


        public async Task<LocalToSyncRelationItem> GetLocalToSyncRelation(ItemType itemType, int searchedID)
        {
            #region GetLocalToSyncRelation
            // Maps a local id to its sync record for one item type, or returns null when no
            // mapping exists. There is no Init call.
            var relationItem = await db.Table<LocalToSyncRelationItem>().Where(r => r.ItemType == itemType && r.LocalID == searchedID).FirstOrDefaultAsync();

            return relationItem;
            #endregion
        }

        public async Task<LocalToSyncRelationItem> GetSyncToLocalRelation(ItemType itemType, int searchedID)
        {
            #region GetSyncToLocalRelation

            // The reverse lookup, from a sync id to the local record.
            var relationItem = await db.Table<LocalToSyncRelationItem>().Where(r => r.ItemType == itemType && r.SyncID == searchedID).FirstOrDefaultAsync();

            return relationItem;
            #endregion
        }

        #endregion Synchronization

        #region Synchronization Operations

        #region Accounts

        public async Task<IEnumerable<AccountItemKeyChange>> GetAccountsKeyChanges(int localLastSyncID)
        {
            #region GetUnsyncedCloudAccounts

            // Key changes recorded after the marker, newest first (highest Id first). Like the
            // other reads in this region that skip Init, it expects an open connection.
            var models = await db.Table<AccountItemKeyChange>().Where(a => a.SyncID > localLastSyncID).OrderByDescending(a => a.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<AccountItem> GetPreviousAccount(AccountItemKeyChange keyChange)
        {
            await Init();

            // Finds the non-deleted account whose PreviousName equals the name the key change
            // recorded before the rename; if several match, the first one returned is used.
            var account = await db.Table<AccountItem>().Where(a => a.PreviousName == keyChange.PrevName && a.IsDeleted == false).FirstOrDefaultAsync();

            return account;
        }

        public async Task<IEnumerable<AccountItem>> GetNewCloudAccounts(int localLastSyncID)
        {
            // Accounts in this database whose SyncID is above the caller's last synced marker.
            var models = await db.Table<AccountItem>().Where(a => a.SyncID > localLastSyncID).ToListAsync();

            return models;
        }

        public async Task<IEnumerable<AccountItem>> GetUnsyncedAccounts()
        {
            #region GetNewCloudAccounts
            await Init();

            // Includes soft-deleted accounts, since SetDeleted also clears IsSynced.
            var items = await db.Table<AccountItem>().Where(a => a.IsSynced == false).ToListAsync();
            return items;
            #endregion
        }

        public async Task<int> AddAccountsKeyChange(AccountItemKeyChange item)
        {
            // Returns the id written back into item by the insert.
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #region Categories
        public async Task<IEnumerable<CategoryItemKeyChange>> GetCategoriesKeyChanges(int localLastSyncID)
        {
            #region GetUnsyncedCloudCategories

            // Category key changes after the marker, newest first.
            var models = await db.Table<CategoryItemKeyChange>().Where(c => c.SyncID > localLastSyncID).OrderByDescending(c => c.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<CategoryItem>> GetNewCloudMainCategories(int localLastSyncID)
        {
            // Main categories (no parent) above the marker. Subcategories are fetched separately,
            // so parents can be processed before the children that refer to them.
            var models = await db.Table<CategoryItem>().Where(a => a.ParentCategoryId == null && a.SyncID > localLastSyncID).ToListAsync();

            return models;
        }

        public async Task<IEnumerable<CategoryItem>> GetNewCloudSubCategories(int localLastSyncID)
        {
            #region GetUnsyncedCloudSubCategories

            var models = await db.Table<CategoryItem>().Where(a => a.ParentCategoryId != null && a.SyncID > localLastSyncID).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudSubCategories
        }

        public async Task<IEnumerable<CategoryItem>> GetUnsyncedMainCategories()
        {
            await Init();

            // Unsynced top-level categories, kept apart from subcategories for the same
            // parent-first order.
            var items = await db.Table<CategoryItem>().Where(a => 
                a.ParentCategoryId == null && 
                a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<IEnumerable<CategoryItem>> GetUnsyncedSubCategories()
        {
            await Init();

            var items = await db.Table<CategoryItem>().Where(a =>
                a.ParentCategoryId != null &&
                a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<int> AddCategoriesKeyChange(CategoryItemKeyChange item)
        {
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #region Recurrings
        public async Task<IEnumerable<RecurringItemKeyChange>> GetRecurringsKeyChanges(int localLastSyncID)
        {
            #region GetUnsyncedCloudCategories

            // Recurring key changes after the marker, newest first.
            var models = await db.Table<RecurringItemKeyChange>().Where(r => r.SyncID > localLastSyncID).OrderByDescending(r => r.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<RecurringItem>> GetNewCloudRecurrings(int localLastSyncID)
        {
            var models = await db.Table<RecurringItem>().Where(a => a.SyncID > localLastSyncID).ToListAsync();

            return models;
        }

        public async Task<IEnumerable<RecurringItem>> GetUnsyncedRecurrings()
        {
            await Init();

            var items = await db.Table<RecurringItem>().Where(a => a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<int> AddRecurringsKeyChange(RecurringItemKeyChange item)
        {
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        public async Task<int> AddSync(SyncItem item)
        {
            // Records one sync entry; its Id and SyncId feed GetMaxSyncId.
            await db.InsertAsync(item);
            return item.Id;
        }

        #region Exclusions

        public async Task<IEnumerable<RecurringExclusionItemKeyChange>> GetExclusionsKeyChanges(int localLastSyncID)
        {
            #region GetUnsyncedCloudCategories

            // Exclusion key changes after the marker, newest first.
            var models = await db.Table<RecurringExclusionItemKeyChange>().Where(c => c.SyncID > localLastSyncID).OrderByDescending(c => c.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<RecurringExclusionItem>> GetNewCloudRecurringExclusions(int localLastSyncID)
        {
            var models = await db.Table<RecurringExclusionItem>().Where(a => a.SyncID > localLastSyncID).ToListAsync();

            return models;
        }

        public async Task<IEnumerable<RecurringExclusionItem>> GetUnsyncedRecurringExclusions()
        {
            await Init();

            var items = await db.Table<RecurringExclusionItem>().Where(a => a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<int> AddExclusionsKeyChange(RecurringExclusionItemKeyChange item)
        {
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #region Budgets
        public async Task<IEnumerable<BudgetItemKeyChange>> GetBudgetsKeyChanges(int localLastSyncID)
        {
            #region GetCloudChanges

            // Budget key changes after the marker, newest first.
            var models =  await db.Table<BudgetItemKeyChange>().Where(b => b.SyncID > localLastSyncID).OrderByDescending(b => b.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<BudgetItem>> GetNewCloudBudgets(int localLastSyncID)
        {
            #region GetUnsyncedCloudBudgets

            var models = await db.Table<BudgetItem>().Where(a => a.SyncID > localLastSyncID).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<BudgetItem>> GetUnsyncedBudgets()
        {
            await Init();

            var items = await db.Table<BudgetItem>().Where(a => a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<int> AddBudgetKeyChange(BudgetItemKeyChange item)
        {
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #region Transactions
        public async Task<IEnumerable<TransactionItemKeyChange>> GetTransactionsKeyChanges(int localLastSyncID)
        {
            #region GetUnsyncedCloudCategories

            // Transaction key changes after the marker, newest first.
            var models = await db.Table<TransactionItemKeyChange>().Where(t => t.SyncID > localLastSyncID).OrderByDescending(t => t.Id).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<TransactionItem>> GetNewCloudTransactions(int localLastSyncID)
        {
            #region GetUnsyncedCloudTransactions

            var models = await db.Table<TransactionItem>().Where(a => a.SyncID > localLastSyncID).ToListAsync();

            return models;
            #endregion GetUnsyncedCloudAccounts
        }

        public async Task<IEnumerable<TransactionItem>> GetUnsyncedTransactions()
        {
            await Init();

            // Includes soft-deleted transactions waiting to be synced.
            var items = await db.Table<TransactionItem>().Where(a => a.IsSynced == false).ToListAsync();
            return items;
        }

        public async Task<int> AddTransactionKeyChange(TransactionItemKeyChange item)
        {
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #region ExposingTables

        public async Task<int> AddLocalToSyncRelation(LocalToSyncRelationItem item)
        {
            // Stores one local-id to sync-id mapping; the table exists only in Local and LocalSync
            // files.
            await db.InsertAsync(item);
            return item.Id;
        }
        #endregion

        #endregion Synchronization Operations

    }
}
