using System;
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
            InitializeComponent();

            foreach (var tab in new[] { BalancesTab, MovementsTab, CalendarTab, SummaryTab, MoreTab })
            {
                tab.ContentTemplate = new DataTemplate(Type.GetType($"Obleza.Views.Tabs.{tab.Route}") ?? typeof(ContentPage));
            }

            Routing.RegisterRoute(nameof(Views.ItemManagement.CategoriesPage), typeof(Views.ItemManagement.CategoriesPage));
            Routing.RegisterRoute(nameof(Views.ItemEdition.CategoryEditionPage), typeof(Views.ItemEdition.CategoryEditionPage));
            Routing.RegisterRoute(nameof(Views.Selection.CategorySelectionPage), typeof(Views.Selection.CategorySelectionPage));
            Routing.RegisterRoute(nameof(Views.Selection.ImageSelectionPage), typeof(Views.Selection.ImageSelectionPage));
            Routing.RegisterRoute(nameof(Views.ItemManagement.AccountImagesPage), typeof(Views.ItemManagement.AccountImagesPage));
            Routing.RegisterRoute(nameof(Views.ItemManagement.CategoryImagesPage), typeof(Views.ItemManagement.CategoryImagesPage));
        }

        /// <summary>
        /// Shows the Shell as the app's main page.
        /// </summary>
        public void Initialize()
        {
            Application.Current.MainPage = this;
            App.SetupManager.IsInitialize = true;
        }
    }
}
