/*
 * Builds the budget page's code-behind. The constructor styles the budget chart from the current
 * theme. Each appearance initializes the view, binds the chart to the view model's budget data and
 * splits that data into two lists of budget items. Items whose budgeted amount exceeds their
 * expense total go to CategoriesNearingBudget, and those below it go to CategoriesOverBudget; each
 * item then takes its image, names, amount and frequency from the view model's per-Id lookups.
 * Changes to the budget data rebuild both lists, and view model changes resize the chart; both
 * handlers are attached only in OnAppearing.
 */
using System;
using System.Linq;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Resources.Colors;
using Obleza.Serialization;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetsPage : InitializableContentPage
    {
        #region View Events
        /// <summary>
        /// Initializes the page and sets up the budget chart
        /// </summary>
        public BudgetsPage() : base(true)
        {
            InitializeComponent();
            // The palette is set to Custom so the chart draws with the theme's CustomBrushes
            // instead of a built-in palette.
            chartBudgetData.ColorModel.Palette = ChartColorPalette.Custom;
            chartBudgetData.ColorModel.CustomBrushes = Theme.CurrentTheme.BudgetColors;
            ((IonSeries)chartBudgetData.Series[0]).CustomGraphics = Theme.CurrentTheme.BudgetCustomGraphics;
            ((IonSeries)chartBudgetData.Series[0]).EnableAnimation = true;
        }

        /// <summary>
        /// Updates the chart when the view appears
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // Awaited before any binding; if it throws, the binding below is skipped and the
                // catch reports the error.
                await InitializeViewAsync();

                if (BindingContext is BudgetPageViewModel viewModel)
                {
                    chartBudgetData.BindingContext = viewModel.BudgetsDataModel;
                    // Removing before adding keeps a single subscription even though OnAppearing
                    // runs each time the page is shown. Without the removal, every return to the
                    // page would add one more call per change.
                    viewModel.BudgetsDataModel.PropertyChanged -= OnBudgetDataModelPropertyChanged;
                    viewModel.BudgetsDataModel.PropertyChanged += OnBudgetDataModelPropertyChanged;

                    chartBudgetData.Refresh();

                    viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                    viewModel.PropertyChanged += OnViewModelPropertyChanged;

                    // The comparisons are strict, so Amount 100 with ExpenseTotal 100 lands in
                    // neither list, while Amount 100 with ExpenseTotal 80 lands only in
                    // CategoriesNearingBudget. Both lists are new collections, so bindings see a
                    // replaced property rather than changes to existing items.
                    viewModel.CategoriesNearingBudget = new ObservableRangeCollection<BudgetItemViewModel>(viewModel.BudgetsDataModel.BudgetsData.Where(item => item.Amount > item.ExpenseTotal).ToList());
                    viewModel.CategoriesOverBudget = new ObservableRangeCollection<BudgetItemViewModel>(viewModel.BudgetsDataModel.BudgetsData.Where(item => item.Amount < item.ExpenseTotal).ToList());

                    foreach (BudgetItemViewModel budgetItem in viewModel.CategoriesNearingBudget)
                    {
                        // When no image is stored for the Id, TryGetValue leaves the item's
                        // current image unchanged.
                        if (viewModel.CategoryImages.TryGetValue(budgetItem.Id, out Xamarin.Forms.ImageSource categoryImage))
                        {
                            budgetItem.CategoryImage = categoryImage;
                        }

                        // These indexers throw KeyNotFoundException for an Id missing from a
                        // lookup, and the catch below turns that into a toast. Amount is
                        // overwritten only after the split above, so the split used the value held
                        // before this loop.
                        budgetItem.ParentCategoryName = viewModel.ParentCategoryNames[budgetItem.Id];
                        budgetItem.CategoryName = viewModel.CategoryNames[budgetItem.Id];
                        budgetItem.Amount = viewModel.CategoryAmounts[budgetItem.Id];
                        budgetItem.Frequency = viewModel.CategoryFrequencies[budgetItem.Id];
                    }

                    foreach (BudgetItemViewModel budgetItem in viewModel.CategoriesOverBudget)
                    {
                        if (viewModel.CategoryImages.TryGetValue(budgetItem.Id, out Xamarin.Forms.ImageSource categoryImage))
                        {
                            budgetItem.CategoryImage = categoryImage;
                        }

                        budgetItem.ParentCategoryName = viewModel.ParentCategoryNames[budgetItem.Id];
                        budgetItem.CategoryName = viewModel.CategoryNames[budgetItem.Id];
                        budgetItem.Amount = viewModel.CategoryAmounts[budgetItem.Id];
                        budgetItem.Frequency = viewModel.CategoryFrequencies[budgetItem.Id];
                    }

                    // Raises one notification whose property name is the two names joined into a
                    // single string.
                    OnPropertyChanged(nameof(BudgetPageViewModel.CategoriesNearingBudget) + nameof(BudgetPageViewModel.CategoriesOverBudget));

                    // The Dollars view gets a 200 by 200 chart, and every other view gets 400 by
                    // 400.
                    chartBudgetData.WidthRequest = viewModel.CurrentView == BudgetPageViewModel.BudgetView.Dollars ? 200 : 400;
                    chartBudgetData.HeightRequest = viewModel.CurrentView == BudgetPageViewModel.BudgetView.Dollars ? 200 : 400;
                }
            }
            catch (Exception ex)
            {
                // Errors become a toast instead of being rethrown, because an async void method
                // has no caller that could observe them.
                DisplayToastMessage($"Error loading the budget page. {ex.Message}");
            }

            // Runs after the awaited work whether or not the block above failed.
            base.OnAppearing();
        }

        /// <summary>
        /// Runs on every property change of the budget data model, whatever the property name, and
        /// repeats the split and fill-in from OnAppearing on the current data. There is no
        /// try/catch here, so a missing Id in a lookup throws out of the handler.
        /// </summary>
        private void OnBudgetDataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindingContext is BudgetPageViewModel viewModel)
            {
                viewModel.CategoriesNearingBudget = new ObservableRangeCollection<BudgetItemViewModel>(viewModel.BudgetsDataModel.BudgetsData.Where(item => item.Amount > item.ExpenseTotal).ToList());
                viewModel.CategoriesOverBudget = new ObservableRangeCollection<BudgetItemViewModel>(viewModel.BudgetsDataModel.BudgetsData.Where(item => item.Amount < item.ExpenseTotal).ToList());

                foreach (BudgetItemViewModel budgetItem in viewModel.CategoriesNearingBudget)
                {
                    if (viewModel.CategoryImages.TryGetValue(budgetItem.Id, out Xamarin.Forms.ImageSource categoryImage))
                    {
                        budgetItem.CategoryImage = categoryImage;
                    }

                    budgetItem.ParentCategoryName = viewModel.ParentCategoryNames[budgetItem.Id];
                    budgetItem.CategoryName = viewModel.CategoryNames[budgetItem.Id];
                    budgetItem.Amount = viewModel.CategoryAmounts[budgetItem.Id];
                    budgetItem.Frequency = viewModel.CategoryFrequencies[budgetItem.Id];
                }

                foreach (BudgetItemViewModel budgetItem in viewModel.CategoriesOverBudget)
                {
                    if (viewModel.CategoryImages.TryGetValue(budgetItem.Id, out Xamarin.Forms.ImageSource categoryImage))
                    {
                        budgetItem.CategoryImage = categoryImage;
                    }

                    budgetItem.ParentCategoryName = viewModel.ParentCategoryNames[budgetItem.Id];
                    budgetItem.CategoryName = viewModel.CategoryNames[budgetItem.Id];
                    budgetItem.Amount = viewModel.CategoryAmounts[budgetItem.Id];
                    budgetItem.Frequency = viewModel.CategoryFrequencies[budgetItem.Id];
                }

                OnPropertyChanged(nameof(BudgetPageViewModel.CategoriesNearingBudget) + nameof(BudgetPageViewModel.CategoriesOverBudget));
            }
        }

        /// <summary>
        /// Ignores which property changed, so any view model notification reapplies the size rule
        /// based on CurrentView.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindingContext is BudgetPageViewModel viewModel)
            {
                chartBudgetData.WidthRequest = viewModel.CurrentView == BudgetPageViewModel.BudgetView.Dollars ? 200 : 400;
                chartBudgetData.HeightRequest = viewModel.CurrentView == BudgetPageViewModel.BudgetView.Dollars ? 200 : 400;
            }
        }
        #endregion
    }
}
