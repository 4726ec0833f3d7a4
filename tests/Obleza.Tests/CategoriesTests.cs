using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Selection;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class CategoriesTests
    {
        internal static async Task<AppHarness> StartWithAccount()
        {
            var app = new AppHarness();
            // The storage service is kept once made; give this run's data folder its own.
            DependencyService.RegisterSingleton<Contracts.Interfaces.Services.IStorageService>(new Droid.Services.StorageService());
            await app.Start();
            await AppHarness.WaitFor(() => app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
            // The Balances tab sets up the app's data when it first shows; without that tab in the build, do what it does.
            if (app.CurrentPage.BindingContext == null)
            {
                await GlobalData.InitializeCore();
                await GlobalData.Initialize();
            }
            await AppHarness.WaitFor(() => GlobalData.IsInitialized);
            await GlobalData.DatabaseService.AddItemAsync(new AccountItem { Name = "Bank", ImageIndex = 2, IsDefault = true });
            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();
            return app;
        }

        internal static async Task<CategoryItem> Stored(string name) =>
            (await GlobalData.DatabaseService.GetCategories(true)).SingleOrDefault(c => c.Name == name);

        // Fills the open editor as the user does: name, type, parent, image from the picker, save.
        internal static async Task SaveCategory(AppHarness app, string name, TransactionType type, string parent, int image)
        {
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            edit.Name = name;
            await AppHarness.Run(edit.SelectTransactionTypeCommand);
            await AppHarness.Run(edit.SetSelectedTransactionTypeCommand, type);
            await AppHarness.WaitFor(() => edit.ParentCategories?.FirstOrDefault()?.Name == "None");
            if (parent != null)
            {
                await AppHarness.WaitFor(() => edit.ParentCategories.Any(c => c.Name == parent));
                await AppHarness.Run(edit.SelectParentCategoryCommand);
                await AppHarness.Run(edit.SetSelectedParentCategoryCommand, edit.ParentCategories.Single(c => c.Name == parent));
            }
            await AppHarness.Run(edit.SelectImageCommand);
            var images = await app.ViewModel<ImageSelectionViewModel>();
            await AppHarness.Run(images.SelectedCommand, images.Items.Cast<ImageItemViewModel>().Single(i => i.ImageIndex == image));
            edit = await app.ViewModel<CategoryEditionViewModel>();
            Assert.True(edit.SaveCommand.CanExecute(null), edit.NameErrors + edit.ImageErrors);
            await AppHarness.Run(edit.SaveCommand);
        }

        [Fact]
        public async Task J11_CreateEditDeleteSearchAndFilterCategories()
        {
            using var app = await StartWithAccount();
            var list = await app.GoTo<CategoriesViewModel>("CategoriesPage");

            await AppHarness.Run(list.AddItemCommand);
            await SaveCategory(app, "Food", TransactionType.Expense, null, 6);
            list = await app.ViewModel<CategoriesViewModel>();
            await AppHarness.Run(list.AddItemCommand);
            await SaveCategory(app, "Coffee", TransactionType.Expense, "Food", 7);

            list = await app.ViewModel<CategoriesViewModel>();
            var food = await Stored("Food");
            var coffee = await Stored("Coffee");
            Assert.Equal((TransactionType.Expense, 7, (int?)food.Id), (coffee.TransactionType, coffee.ImageIndex, coffee.ParentCategoryId));
            await AppHarness.WaitFor(() => list.Categories?.SingleOrDefault(g => g.Key.Name == "Food")?.Any(c => c.Name == "Coffee") == true);

            var row = list.Categories.Single().Single(c => c.Name == "Coffee");
            await AppHarness.Run(list.EditCommand, row);
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            Assert.Equal("Food", edit.ParentCategory.Name);
            edit.Name = "Coffee shop";
            await AppHarness.Run(edit.SaveCommand);
            list = await app.ViewModel<CategoriesViewModel>();
            Assert.Equal(food.Id, (await Stored("Coffee shop")).ParentCategoryId);

            list.FilterText = "shop";
            await AppHarness.Run(list.SearchCommand);
            Assert.Equal(new[] { "Coffee shop" }, list.Categories.Single().Select(c => c.Name));
            await AppHarness.Run(list.ClearSearchCommand);
            await AppHarness.Run(list.SetSelectedTransactionTypeCommand, TransactionType.Income);
            await AppHarness.WaitFor(() => list.Categories.Count == 0);
            await AppHarness.Run(list.SetSelectedTransactionTypeCommand, TransactionType.All);
            await AppHarness.WaitFor(() => list.Categories.Count == 1);

            row = list.Categories.Single().Single(c => c.Name == "Coffee shop");
            await AppHarness.Run(list.DeleteCommand, row);
            Assert.True((await Stored("Coffee shop")).IsDeleted);
            Assert.DoesNotContain(list.Categories.Single(), c => c.Name == "Coffee shop");
            list.ShowDeleted = true;
            await AppHarness.WaitFor(() => list.Categories.Single().Any(c => c.Name == "Coffee shop" && c.IsDeleted));
        }

        [Fact]
        public async Task J12_MarkCategoryAsFavourite()
        {
            using var app = await StartWithAccount();
            await GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = "Rent", ImageIndex = 26, TransactionType = TransactionType.Expense, AccountId = GlobalData.ActiveAccount.Id, IsSynced = true });
            var list = await app.GoTo<CategoriesViewModel>("CategoriesPage");

            var rent = list.Categories.Single().Single();
            await AppHarness.Run(list.ToggleIsFavoriteCommand, rent);

            Assert.True(rent.IsFavorite);
            var stored = await Stored("Rent");
            Assert.True(stored.IsFavorite);
            Assert.False(stored.IsSynced);
            var picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=1");
            Assert.Equal("Rent", picker.Categories.First(g => g.Key.Name == Resources.AppResources.FavoritesString).Single().Name);
        }

        [Fact]
        public async Task J13_PickCategoryAndHandItBackToThePageThatAsked()
        {
            using var app = await StartWithAccount();
            var accountId = GlobalData.ActiveAccount.Id;
            await GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = "Salary", ImageIndex = 55, TransactionType = TransactionType.Income, AccountId = accountId });
            await GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = "Taxi", ImageIndex = 42, TransactionType = TransactionType.Expense, AccountId = accountId });
            var taxi = await Stored("Taxi");
            await GlobalData.DatabaseService.AddItemAsync(new RecurringItem { CategoryId = taxi.Id, AccountId = accountId, InitialDate = DateTime.Today, Frequency = BillFrequency.Monthly, IsActive = true, EstimatedAmount = 12 });
            Routing.RegisterRoute(nameof(AskerPage), typeof(AskerPage));
            await app.GoTo<Asker>(nameof(AskerPage));

            var picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=1");
            Assert.Equal(TransactionType.Expense, picker.TransactionType);
            Assert.Equal("Taxi", picker.Categories.Single(g => g.Key.Name == Resources.AppResources.UsedRecentlyString).Single().Name);
            picker.FilterText = "tax";
            await AppHarness.Run(picker.SearchCommand);
            var found = picker.Categories.Last().Single();
            await AppHarness.Run(picker.SelectedCommand, found);
            var asker = await app.ViewModel<Asker>();
            Assert.Equal(taxi.Id.ToString(), asker.SelectedCategoryId);

            // Budget mode: the new category made from the picker is an expense and goes back to the asker.
            picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?IsBudget=true");
            Assert.True(picker.IsBudgetMode);
            await AppHarness.Run(picker.AddItemCommand);
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            Assert.Equal("true", edit.IsBudgetString);
            await AppHarness.Run(edit.SelectTransactionTypeCommand);
            Assert.False(edit.ShowTransactionTypeSelector);
            edit.Name = "Gym";
            await AppHarness.Run(edit.SelectImageCommand);
            var images = await app.ViewModel<ImageSelectionViewModel>();
            await AppHarness.Run(images.SelectedCommand, images.Items.Cast<ImageItemViewModel>().Single(i => i.ImageIndex == 33));
            edit = await app.ViewModel<CategoryEditionViewModel>();
            await AppHarness.Run(edit.SaveCommand);
            asker = await app.ViewModel<Asker>();
            var gym = await Stored("Gym");
            Assert.Equal(TransactionType.Expense, gym.TransactionType);
            Assert.Equal(gym.Id.ToString(), asker.SelectedCategoryId);
        }

        [Fact]
        public async Task DuplicateNamesAreRefusedOnlyUnderTheSameTypeAndParent()
        {
            using var app = await StartWithAccount();
            await GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = "Gifts", ImageIndex = 59, TransactionType = TransactionType.Expense, AccountId = GlobalData.ActiveAccount.Id });
            var edit = await app.GoTo<CategoryEditionViewModel>("CategoryEditionPage?SelectedTransactionType=1");

            edit.Name = " gifts ";
            Assert.NotEmpty(edit.NameErrors);
            edit.TransactionType = TransactionType.Income;
            Assert.Empty(edit.NameErrors);
            edit.TransactionType = TransactionType.Expense;
            Assert.NotEmpty(edit.NameErrors);
            edit.Name = "";
            Assert.NotEmpty(edit.NameErrors);
            Assert.False(edit.SaveCommand.CanExecute(null));
        }

        public class Asker : ViewModels.Base.ViewModelBase, IQueryAttributable
        {
            public string SelectedCategoryId { get; set; }

            public void ApplyQueryAttributes(System.Collections.Generic.IDictionary<string, string> query)
            {
                if (query.TryGetValue(nameof(SelectedCategoryId), out var id))
                {
                    SelectedCategoryId = id;
                }
            }
        }

        public class AskerPage : InitializableContentPage
        {
            public AskerPage()
            {
                BindingContext = new Asker();
            }
        }
    }
}
