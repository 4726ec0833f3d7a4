/*
 * Sets up the Shell declared in XAML, then registers each page that the app reaches by relative
 * route, each under its own class name, so a Shell navigation to that name can build the page.
 * Building the Shell does not show it. Initialize is a separate step: it installs this Shell as
 * the application's main page and only then sets IsInitialize on App.SetupManager.
 */
using Obleza.Views.Detail;
using Obleza.Views.ItemEdition;
using Obleza.Views.ItemManagement;
using Obleza.Views.Selection;
using Obleza.Views.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Obleza
{
    /// <summary>
    /// The app's Shell: the login page first, then the tabs; the pages the code navigates to by a
    /// relative route are registered here.
    /// </summary>
    public partial class ApplicationShell : Shell
    {
        public ApplicationShell()
        {
            // InitializeComponent runs first so the Shell's XAML content exists before any route
            // is added.
            InitializeComponent();

            // Each key is the page's class name taken with nameof, so callers that navigate with
            // nameof on the same page keep matching after a rename. Registering here in the
            // constructor makes the routes known before any navigation from this Shell.
            Routing.RegisterRoute(nameof(TransactionEditionPage), typeof(TransactionEditionPage));
            Routing.RegisterRoute(nameof(RecurringsPage), typeof(RecurringsPage));
            Routing.RegisterRoute(nameof(RecurringEditionPage), typeof(RecurringEditionPage));
            Routing.RegisterRoute(nameof(OverduePage), typeof(OverduePage));
            Routing.RegisterRoute(nameof(LoansPage), typeof(LoansPage));
            Routing.RegisterRoute(nameof(LoanEditionPage), typeof(LoanEditionPage));
            Routing.RegisterRoute(nameof(BudgetsPage), typeof(BudgetsPage));
            Routing.RegisterRoute(nameof(BudgetEditionPage), typeof(BudgetEditionPage));
            Routing.RegisterRoute(nameof(AccountDetailPage), typeof(AccountDetailPage));
            Routing.RegisterRoute(nameof(AccountsPage), typeof(AccountsPage));
            Routing.RegisterRoute(nameof(AccountEditionPage), typeof(AccountEditionPage));
            Routing.RegisterRoute(nameof(ChartItemsDetailPage), typeof(ChartItemsDetailPage));
            Routing.RegisterRoute(nameof(ReportsPage), typeof(ReportsPage));
            Routing.RegisterRoute(nameof(ExportDataPage), typeof(ExportDataPage));
            Routing.RegisterRoute(nameof(ImportDataPage), typeof(ImportDataPage));
            Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
            Routing.RegisterRoute(nameof(PasswordEditionPage), typeof(PasswordEditionPage));
            Routing.RegisterRoute(nameof(CategoriesPage), typeof(CategoriesPage));
            Routing.RegisterRoute(nameof(CategoryEditionPage), typeof(CategoryEditionPage));
            Routing.RegisterRoute(nameof(CategorySelectionPage), typeof(CategorySelectionPage));
            Routing.RegisterRoute(nameof(ImageSelectionPage), typeof(ImageSelectionPage));
            Routing.RegisterRoute(nameof(AccountImagesPage), typeof(AccountImagesPage));
            Routing.RegisterRoute(nameof(CategoryImagesPage), typeof(CategoryImagesPage));
        }

        /// <summary>
        /// Shows the Shell as the app's main page.
        /// </summary>
        public void Initialize()
        {
            // Assigning MainPage replaces the page shown until now with this Shell, and the setup
            // flag is raised only after that swap.
            Application.Current.MainPage = this;
            App.SetupManager.IsInitialize = true;
        }
    }
}
