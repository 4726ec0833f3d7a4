/*
 * Tests of categories and their images. They cover creating, editing, filtering and deleting
 * categories, favourites, the picker handing a choice back, duplicate names, and building the
 * pages' item templates. They also cover choosing and managing custom images behind in-app test
 * purchases. Most tests start their own harness with one default account, then drive view models
 * by command and check the stored rows. The image tests set OBLEZA_PICK_PHOTO to a file written
 * into the harness data folder before each add or replace. They clear test purchases and that
 * variable in finally blocks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Selection;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Obleza.Tests
{
    public class CategoriesTests
    {
        /// <summary>
        /// The account is written first, because GetActiveAccount and the selector read it from the
        /// database.
        /// </summary>
        static async Task<AppHarness> StartWithAccount()
        {
            var app = await new AppHarness().Start();
            await GlobalData.DatabaseService.AddItemAsync(new AccountItem { Name = "Bank", ImageIndex = 2, IsDefault = true });
            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();
            return app;
        }

        /// <summary>
        /// With true the results include deleted categories, which the delete checks rely on.
        /// SingleOrDefault gives null when the name is missing and throws on a repeated name.
        /// </summary>
        static async Task<CategoryItem> Stored(string name) =>
            (await GlobalData.DatabaseService.GetCategories(true)).SingleOrDefault(c => c.Name == name);

        /// <summary>
        /// Writes the category straight into the active account, without going through the editor.
        /// </summary>
        static Task Add(string name, TransactionType type, int image) =>
            GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = name, TransactionType = type, ImageIndex = image, AccountId = GlobalData.ActiveAccount.Id });

        static async Task PickImage(AppHarness app, int index)
        {
            var images = await app.ViewModel<ImageSelectionViewModel>();
            // Picks by ImageIndex on the image page that is currently open.
            await AppHarness.Run(images.SelectedCommand, images.Items.Cast<ImageItemViewModel>().Single(i => i.ImageIndex == index));
        }

        // Fills the open editor as the user does and saves.
        static async Task SaveCategory(AppHarness app, string name, int image, TransactionType? type = null, string parent = null)
        {
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            edit.Name = name;
            // Type and parent are set only when given; otherwise the editor keeps what the page
            // that opened it chose.
            if (type != null)
            {
                await AppHarness.Run(edit.SelectTransactionTypeCommand);
                await AppHarness.Run(edit.SetSelectedTransactionTypeCommand, type.Value);
            }
            if (parent != null)
            {
                // Parent categories load asynchronously, so the wait comes before the selector
                // opens.
                await AppHarness.WaitFor(() => edit.ParentCategories?.Any(c => c.Name == parent) == true);
                await AppHarness.Run(edit.SelectParentCategoryCommand);
                await AppHarness.Run(edit.SetSelectedParentCategoryCommand, edit.ParentCategories.Single(c => c.Name == parent));
            }
            await AppHarness.Run(edit.SelectImageCommand);
            await PickImage(app, image);
            // Picking an image returns to the editor, which is fetched again as the current view
            // model.
            edit = await app.ViewModel<CategoryEditionViewModel>();
            // If save is disabled, the failure message shows the name and image errors.
            Assert.True(edit.SaveCommand.CanExecute(null), edit.NameErrors + edit.ImageErrors);
            await AppHarness.Run(edit.SaveCommand);
        }

        [Fact]
        public async Task J11_CreateEditDeleteSearchAndFilterCategories()
        {
            await using var app = await StartWithAccount();
            var list = await app.GoTo<CategoriesViewModel>("CategoriesPage");
            await AppHarness.Run(list.AddItemCommand);
            await SaveCategory(app, "Food", 6, TransactionType.Expense);
            await AppHarness.Run((await app.ViewModel<CategoriesViewModel>()).AddItemCommand);
            await SaveCategory(app, "Coffee", 7, TransactionType.Expense, "Food");

            list = await app.ViewModel<CategoriesViewModel>();
            var food = await Stored("Food");
            var coffee = await Stored("Coffee");
            // Coffee keeps its type and image 7 and points to Food as its parent.
            Assert.Equal((TransactionType.Expense, 7, (int?)food.Id), (coffee.TransactionType, coffee.ImageIndex, coffee.ParentCategoryId));
            // Categories are grouped under their parent, so Coffee must appear inside the Food
            // group.
            await AppHarness.WaitFor(() => list.Categories?.SingleOrDefault(g => g.Key.Name == "Food")?.Any(c => c.Name == "Coffee") == true);

            await AppHarness.Run(list.EditCommand, list.Categories.Single().Single(c => c.Name == "Coffee"));
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            Assert.Equal("Food", edit.ParentCategory.Name);
            edit.Name = "Coffee shop";
            await AppHarness.Run(edit.SaveCommand);
            list = await app.ViewModel<CategoriesViewModel>();
            Assert.Equal(food.Id, (await Stored("Coffee shop")).ParentCategoryId);

            list.FilterText = "shop";
            await AppHarness.Run(list.SearchCommand);
            // The filter "shop" matches only the renamed category.
            Assert.Equal(new[] { "Coffee shop" }, list.Categories.Single().Select(c => c.Name));
            await AppHarness.Run(list.ClearSearchCommand);
            // No income categories exist, so the Income filter leaves no groups; All brings back
            // the one group.
            await AppHarness.Run(list.SetSelectedTransactionTypeCommand, TransactionType.Income);
            await AppHarness.WaitFor(() => list.Categories.Count == 0);
            await AppHarness.Run(list.SetSelectedTransactionTypeCommand, TransactionType.All);
            await AppHarness.WaitFor(() => list.Categories.Count == 1);

            await AppHarness.Run(list.DeleteCommand, list.Categories.Single().Single(c => c.Name == "Coffee shop"));
            // Deleting sets IsDeleted on the row instead of removing it.
            Assert.True((await Stored("Coffee shop")).IsDeleted);
            Assert.DoesNotContain(list.Categories.Single(), c => c.Name == "Coffee shop");
            // The delete also reloads the list on its data-updated message; let that land before the switch.
            await AppHarness.WaitForIdle();
            // ShowDeleted lists the deleted category again, marked as deleted.
            list.ShowDeleted = true;
            await AppHarness.WaitFor(() => list.Categories.Single().Any(c => c.Name == "Coffee shop" && c.IsDeleted));
        }

        [Fact]
        public async Task J12_MarkCategoryAsFavourite()
        {
            await using var app = await StartWithAccount();
            await Add("Rent", TransactionType.Expense, 26);
            var list = await app.GoTo<CategoriesViewModel>("CategoriesPage");

            var rent = list.Categories.Single().Single();
            await AppHarness.Run(list.ToggleIsFavoriteCommand, rent);

            var stored = await Stored("Rent");
            // Toggling marks both the row and the view model as favourite, and resets IsSynced to
            // false on the row.
            Assert.Equal((true, true, false), (rent.IsFavorite, stored.IsFavorite, stored.IsSynced));
            var picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=1");
            // The picker puts favourites in their own group, keyed by the Favorites label.
            Assert.Equal("Rent", picker.Categories.First(g => g.Key.Name == AppResources.FavoritesString).Single().Name);
        }

        [Fact]
        public async Task J13_PickCategoryAndHandItBackToThePageThatAsked()
        {
            await using var app = await StartWithAccount();
            await Add("Taxi", TransactionType.Expense, 42);
            var taxi = await Stored("Taxi");
            // A recurring item using Taxi is seeded before the picker opens; Taxi is then expected
            // in the used-recently group.
            await GlobalData.DatabaseService.AddItemAsync(new RecurringItem { CategoryId = taxi.Id, InitialDate = DateTime.Today, Frequency = BillFrequency.Monthly, IsActive = true });
            Routing.RegisterRoute(nameof(AskerPage), typeof(AskerPage));
            // The registered AskerPage gives the picker a page to return to.
            await app.GoTo<Asker>(nameof(AskerPage));

            var picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=1");
            Assert.Equal("Taxi", picker.Categories.Single(g => g.Key.Name == AppResources.UsedRecentlyString).Single().Name);
            picker.FilterText = "tax";
            await AppHarness.Run(picker.SearchCommand);
            // After the search, the last group holds the match; selecting it navigates back and
            // Asker records the Id as a string.
            await AppHarness.Run(picker.SelectedCommand, picker.Categories.Last().Single());
            Assert.Equal(taxi.Id.ToString(), (await app.ViewModel<Asker>()).SelectedCategoryId);

            // A category added from an expense picker is an expense.
            picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=1");
            await AppHarness.Run(picker.AddItemCommand);
            await SaveCategory(app, "Fuel", 6);
            Assert.Equal(TransactionType.Expense, (await Stored("Fuel")).TransactionType);

            // In budget mode a category added from the picker is an expense, and it goes back to the page that asked.
            picker = await app.GoTo<CategorySelectionViewModel>("CategorySelectionPage?SelectedTransactionType=0&IsBudget=true");
            Assert.Equal(TransactionType.Expense, picker.TransactionType);
            await AppHarness.Run(picker.AddItemCommand);
            var edit = await app.ViewModel<CategoryEditionViewModel>();
            await AppHarness.Run(edit.SelectTransactionTypeCommand);
            // In budget mode the type selector stays hidden even when asked for.
            Assert.False(edit.ShowTransactionTypeSelector);
            await SaveCategory(app, "Gym", 33);
            var gym = await Stored("Gym");
            Assert.Equal(TransactionType.Expense, gym.TransactionType);
            // The new category's Id is handed back to the asking page, not to the picker.
            Assert.Equal(gym.Id.ToString(), (await app.ViewModel<Asker>()).SelectedCategoryId);
        }

        [Fact]
        public async Task DuplicateNamesAreRefusedOnlyUnderTheSameTypeAndParent()
        {
            await using var app = await StartWithAccount();
            await Add("Gifts", TransactionType.Expense, 59);
            var edit = await app.GoTo<CategoryEditionViewModel>("CategoryEditionPage?SelectedTransactionType=1");

            // Leading and trailing spaces and different case still clash with "Gifts", under the
            // same type.
            edit.Name = " gifts ";
            Assert.NotEmpty(edit.NameErrors);
            // The same name under Income raises no error.
            edit.TransactionType = TransactionType.Income;
            Assert.Empty(edit.NameErrors);
            edit.TransactionType = TransactionType.Expense;
            Assert.NotEmpty(edit.NameErrors);
            Assert.False(edit.SaveCommand.CanExecute(null));
        }

        [Fact]
        public async Task TheCodeBuiltRowsOfThePagesBuild()
        {
            await using var app = await new AppHarness().Start();
            var category = new CategoryItemViewModel { IsFavorite = true };
            var group = new Xamarin.CommunityToolkit.ObjectModel.Grouping<CategoryItemViewModel, CategoryItemViewModel>(category, new[] { category });
            // Creating the content and setting a binding context makes each template build and
            // bind; any error throws and fails the test.
            void Build(DataTemplate template, object item) => ((BindableObject)template.CreateContent()).BindingContext = item;
            foreach (Page page in new Page[] { new Views.ItemManagement.CategoriesPage(), new Views.ItemEdition.CategoryEditionPage(), new Views.Selection.CategorySelectionPage() })
            {
                Build(page.FindByName<CollectionView>("transactionTypesView").ItemTemplate, TransactionType.Expense);
                // Each page has one of these two lists; ?? takes whichever exists.
                var list = page.FindByName<CollectionView>("categoriesView") ?? page.FindByName<CollectionView>("parentCategoriesView");
                Build(list.ItemTemplate, category);
                // Only grouped lists have a header template, fed here a group of the category with
                // itself.
                if (list.GroupHeaderTemplate != null)
                {
                    Build(list.GroupHeaderTemplate, group);
                }
            }
            foreach (ContentPage page in new ContentPage[] { new Views.ItemManagement.AccountImagesPage(), new Views.ItemManagement.CategoryImagesPage() })
            {
                // The image pages have a Grid root with exactly one CollectionView.
                Build(((Grid)page.Content).Children.OfType<CollectionView>().Single().ItemTemplate, new ImageItemViewModel());
            }
        }

        /// <summary>
        /// Writes a file of zero bytes of the given size; only its length and extension enter the
        /// assertions.
        /// </summary>
        static void Picture(AppHarness app, string name, int size)
        {
            var path = System.IO.Path.Combine(app.DataFolder, name);
            System.IO.File.WriteAllBytes(path, new byte[size]);
            Environment.SetEnvironmentVariable("OBLEZA_PICK_PHOTO", path);
        }

        static async Task<ImageItem> StoredImage(int index, bool isAccount) =>
            (ImageItem)await GlobalData.ImageDatabaseService.GetImageAsync(index, isAccount);

        [Fact]
        public async Task J25_ChooseBuiltInPackOrCustomImageForACategory()
        {
            await using var app = await StartWithAccount();
            try
            {
                var edit = await app.GoTo<CategoryEditionViewModel>("CategoryEditionPage");
                await AppHarness.Run(edit.SelectImageCommand);
                var images = await app.ViewModel<ImageSelectionViewModel>();
                var shown = images.Items.Cast<ImageItemViewModel>().ToList();
                // 78 built-in images are offered.
                Assert.Equal(78, shown.Count);
                Assert.All(shown, i => Assert.NotNull(typeof(App).Assembly.GetManifestResourceStream(((UriImageSource)i.Image).Uri.OriginalString.Substring("resource://".Length))));

                var pack = shown.Single(i => i.ImageIndex == 65);
                Assert.True(pack.RequiresPurchase);
                await AppHarness.Run(images.SelectedCommand, pack);
                // Without the pack, selecting the image leaves the image page current.
                Assert.Same(images, app.CurrentPage.BindingContext);
                CrossInAppBilling.AddTestPurchase("images_pack1");
                await AppHarness.Run(images.SelectedCommand, pack);
                // After the test purchase, the same choice returns to the editor with 65.
                Assert.Equal(65, (await app.ViewModel<CategoryEditionViewModel>()).ImageIndex);

                await AppHarness.Run(edit.SelectImageCommand);
                images = await app.ViewModel<ImageSelectionViewModel>();
                Picture(app, "mine.png", 2048);
                await AppHarness.Run(images.AddItemCommand);
                // Without the custom pack the add stores nothing; after the purchase the 2048-byte
                // PNG is stored at index 80.
                Assert.Null(await StoredImage(80, false));
                CrossInAppBilling.AddTestPurchase("custom_images_pack");
                await AppHarness.Run(images.AddItemCommand);
                var stored = await StoredImage(80, false);
                Assert.Equal(("image/png", 2048), (stored.ImageFormat, stored.ImageData.Length));
                await PickImage(app, 80);
                // The editor shows the same object held in GlobalData.CategoryImages.
                Assert.Same(GlobalData.CategoryImages[80], (await app.ViewModel<CategoryEditionViewModel>()).Image);
            }
            finally
            {
                CrossInAppBilling.ClearTestPurchases();
                Environment.SetEnvironmentVariable("OBLEZA_PICK_PHOTO", null);
            }
        }

        [Fact]
        public async Task J26_AddReplaceAndDeleteCustomImages()
        {
            await using var app = await StartWithAccount();
            try
            {
                var accountImages = await app.GoTo<AccountImagesViewModel>("AccountImagesPage");
                Assert.False(accountImages.IsCustomImagesPackPurchased);
                CrossInAppBilling.AddTestPurchase("custom_images_pack");
                // The test purchase is recorded first, so the purchase command finds the pack
                // bought.
                await AppHarness.Run(accountImages.PurchaseCustomImagesCommand);
                Assert.True(accountImages.IsCustomImagesPackPurchased);
                Picture(app, "card.svg", 300);
                await AppHarness.Run(accountImages.AddItemCommand);
                // An image added from the account page is stored as an account image.
                Assert.True((await StoredImage(7, true)).IsAccountImage);
                await app.Shell.GoToAsync("..");

                var list = await app.GoTo<CategoryImagesViewModel>("CategoryImagesPage");
                Picture(app, "big.png", 130 * 1024);
                // A 130 KB file raises the size warning. Answering no stores nothing; the second
                // add, answered yes, stores it.
                app.AnswerAlerts(false);
                await AppHarness.Run(list.AddItemCommand);
                Assert.Contains(NoRendererPlatform.Alerts, a => a.Title == AppResources.ImageSizeWarningString);
                Assert.Null(await StoredImage(80, false));
                app.AnswerAlerts(true);
                await AppHarness.Run(list.AddItemCommand);
                await Add("Pets", TransactionType.Expense, 80);
                await app.Shell.GoToAsync("..");
                list = await app.GoTo<CategoryImagesViewModel>("CategoryImagesPage");
                var row = list.Items.Cast<ImageItemViewModel>().Single();
                // Reopening the list shows that Pets uses the image, and 130 * 1024 bytes displays
                // as 130 kb.
                Assert.Equal(("Pets", "(130 kb)"), (row.UsedInItems, row.FileSize));

                Picture(app, "small.png", 100);
                await AppHarness.Run(list.EditCommand, row);
                var replaced = await StoredImage(80, false);
                // Replacing swaps in the 100-byte file and resets IsSynced.
                Assert.Equal((100, false), (replaced.ImageData.Length, replaced.IsSynced));

                await AppHarness.Run(list.DeleteCommand, list.Items.Single());
                // The deleted image stays stored with IsDeleted set, and the list becomes empty.
                Assert.True((await StoredImage(80, false)).IsDeleted);
                Assert.True(list.IsItemsEmpty);
            }
            finally
            {
                CrossInAppBilling.ClearTestPurchases();
                Environment.SetEnvironmentVariable("OBLEZA_PICK_PHOTO", null);
            }
        }

        public class Asker : ViewModels.Base.ViewModelBase, IQueryAttributable
        {
            public string SelectedCategoryId { get; set; }

            /// <summary>
            /// Keeps the previous value when the query carries no SelectedCategoryId.
            /// </summary>
            public void ApplyQueryAttributes(System.Collections.Generic.IDictionary<string, string> query) =>
                SelectedCategoryId = query.TryGetValue(nameof(SelectedCategoryId), out var id) ? id : SelectedCategoryId;
        }

        // Stands in for the editors that ask the picker for a category.
        public class AskerPage : InitializableContentPage
        {
            public AskerPage() => BindingContext = new Asker();
        }
    }
}
