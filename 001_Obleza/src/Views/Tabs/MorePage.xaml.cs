/*
 * Builds the More tab in code: buttons bound by name to MoreViewModel commands, a wrapping
 * purchase list, and loading spinners layered over the scroll view in one grid.
 */
using System;
using Xamarin.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;

namespace Obleza.Views.Tabs
{
    public partial class MorePage : InitializableContentPage
    {
        private Grid MainGrid;
        private FlexLayout PurchasesLayout;

        public MorePage()
        {
            InitializeComponent();
            BindingContext = new MoreViewModel();
        }

        private void InitializeComponent()
        {
            var versionLabel = new Label();
            versionLabel.SetBinding(Label.TextProperty, nameof(MoreViewModel.Version));

            var accountIndicator = new ActivityIndicator();
            accountIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(MoreViewModel.IsLoadingAccount));
            accountIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(MoreViewModel.IsLoadingAccount));

            var accountLabel = new Label();
            accountLabel.SetBinding(Label.TextProperty, nameof(MoreViewModel.LoggedAccount));

            var itemsLayout = new StackLayout();
            itemsLayout.Children.Add(versionLabel);
            itemsLayout.Children.Add(accountIndicator);
            itemsLayout.Children.Add(accountLabel);

            itemsLayout.Children.Add(CreateCommandItem("Accounts", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.Accounts));
            itemsLayout.Children.Add(CreateCommandItem("Categories", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.Categories));
            itemsLayout.Children.Add(CreateCommandItem("Reminders", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.Reminders));
            itemsLayout.Children.Add(CreateCommandItem("Budgets", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.Budgets));
            itemsLayout.Children.Add(CreateCommandItem("Loans", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.Loans));
            itemsLayout.Children.Add(CreateCommandItem("Account images", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.AccountImages));
            itemsLayout.Children.Add(CreateCommandItem("Category images", nameof(MoreViewModel.NavigateToManagementCommand), ManagementPage.CategoryImages));
            itemsLayout.Children.Add(CreateCommandItem("Overdue", nameof(MoreViewModel.NavigateToOverdueCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Reports", nameof(MoreViewModel.NavigateToReportsCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Import", nameof(MoreViewModel.NavigateToImportCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Export", nameof(MoreViewModel.NavigateToExportCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Settings", nameof(MoreViewModel.NavigateToSettingsCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Create backup", nameof(MoreViewModel.CreateBackupCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Restore backup", nameof(MoreViewModel.RestoreBackupCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Erase all data", nameof(MoreViewModel.EraseAllDataCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Restore purchases", nameof(MoreViewModel.RestorePurchasesCommand)));

            PurchasesLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
            PurchasesLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MoreViewModel.InAppPurchases));
            BindableLayout.SetItemTemplate(PurchasesLayout, new DataTemplate(() => new PurchaseItemTemplate(this).LoadDataTemplate()));
            itemsLayout.Children.Add(PurchasesLayout);

            itemsLayout.Children.Add(CreateCommandItem("Contact", nameof(MoreViewModel.MailToCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Website", nameof(MoreViewModel.NavigateToValrilinCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Facebook", nameof(MoreViewModel.NavigateToFacebookCommand)));
            itemsLayout.Children.Add(CreateCommandItem("Instagram", nameof(MoreViewModel.NavigateToInstagramCommand)));

            var busyIndicator = new ActivityIndicator();
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(MoreViewModel.IsBusy));
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(MoreViewModel.IsBusy));

            var syncIndicator = new ActivityIndicator();
            syncIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(MoreViewModel.IsSyncing));
            syncIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(MoreViewModel.IsSyncing));

            MainGrid = new Grid();
            MainGrid.SetBinding(View.MarginProperty, nameof(MoreViewModel.GridMargin));
            MainGrid.Children.Add(new ScrollView { Content = itemsLayout });
            MainGrid.Children.Add(busyIndicator);
            MainGrid.Children.Add(syncIndicator);

            Content = MainGrid;
        }

        private static View CreateCommandItem(string text, string commandPath, object commandParameter = null)
        {
            // Management buttons share one command and differ only by this parameter.
            var button = new Button { Text = text, CommandParameter = commandParameter };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }
    }
}
