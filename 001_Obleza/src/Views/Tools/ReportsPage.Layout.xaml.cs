/*
 * Builds the reports page in code, binding its toolbar, filters and charts to a new
 * ReportsViewModel.
 */
#pragma warning disable CS1591

using Xamarin.Forms;
using Obleza.ViewModels.Tools;
using Syncfusion.SfChart.XForms;

#nullable enable
namespace Obleza.Views.Tools
{
	public partial class ReportsPage : Helpers.InitializableContentPage
	{
		/// <summary>
		/// Income and expense each get a pie and a bar chart fed by one series.
		/// </summary>
		private void InitializeComponent()
		{
			BindingContext = new ReportsViewModel();
			MainGrid = new Grid();
			MainGrid.SetBinding(View.MarginProperty, nameof(ReportsViewModel.GridMargin));

			var settingsItem = new ToolbarItem { Text = "Settings" };
			settingsItem.SetBinding(MenuItem.CommandProperty, nameof(ReportsViewModel.GoToSettingsCommand));
			ToolbarItems.Add(settingsItem);

			var chartsItem = new ToolbarItem { Text = "Charts" };
			chartsItem.SetBinding(MenuItem.CommandProperty, nameof(ReportsViewModel.GoToChartsCommand));
			ToolbarItems.Add(chartsItem);

			var dataItem = new ToolbarItem { Text = "Data" };
			dataItem.SetBinding(MenuItem.CommandProperty, nameof(ReportsViewModel.GoToDataCommand));
			ToolbarItems.Add(dataItem);

			var accountSelector = new UserControls.AccountSelectorView();
			accountSelector.SetBinding(BindableObject.BindingContextProperty, nameof(ReportsViewModel.AccountSelector));

			var periodPicker = new Picker();
			periodPicker.SetBinding(Picker.ItemsSourceProperty, nameof(ReportsViewModel.PeriodTypes), BindingMode.TwoWay);
			periodPicker.SetBinding(Picker.SelectedItemProperty, nameof(ReportsViewModel.PeriodType), BindingMode.TwoWay);

			var fromLabel = new Label { Text = "From" };
			fromLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsRangeSelected));

			var fromDatePicker = new DatePicker();
			fromDatePicker.SetBinding(DatePicker.DateProperty, nameof(ReportsViewModel.FromDate), BindingMode.TwoWay);
			fromDatePicker.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsRangeSelected));

			var toLabel = new Label { Text = "To" };
			toLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsRangeSelected));

			var toDatePicker = new DatePicker();
			toDatePicker.SetBinding(DatePicker.DateProperty, nameof(ReportsViewModel.ToDate), BindingMode.TwoWay);
			toDatePicker.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsRangeSelected));

			var incomeSwitch = new Switch();
			incomeSwitch.SetBinding(Switch.IsToggledProperty, nameof(ReportsViewModel.IsIncomeActive), BindingMode.TwoWay);

			var expenseSwitch = new Switch();
			expenseSwitch.SetBinding(Switch.IsToggledProperty, nameof(ReportsViewModel.IsExpenseActive), BindingMode.TwoWay);

			var loansSwitch = new Switch();
			loansSwitch.SetBinding(Switch.IsToggledProperty, nameof(ReportsViewModel.IsLoansActive), BindingMode.TwoWay);

			var chartTypePicker = new Picker();
			chartTypePicker.SetBinding(Picker.ItemsSourceProperty, nameof(ReportsViewModel.ChartTypes), BindingMode.TwoWay);
			chartTypePicker.SetBinding(Picker.SelectedItemProperty, nameof(ReportsViewModel.ChartType), BindingMode.TwoWay);

			var groupTypePicker = new Picker();
			groupTypePicker.SetBinding(Picker.ItemsSourceProperty, nameof(ReportsViewModel.GroupTypes), BindingMode.TwoWay);
			groupTypePicker.SetBinding(Picker.SelectedItemProperty, nameof(ReportsViewModel.GroupType), BindingMode.TwoWay);

			var remarksSwitch = new Switch();
			remarksSwitch.SetBinding(Switch.IsToggledProperty, nameof(ReportsViewModel.IsFilterByRemarks), BindingMode.TwoWay);

			var remarksEntry = new Entry();
			remarksEntry.SetBinding(Entry.TextProperty, nameof(ReportsViewModel.FilterByRemarksText), BindingMode.TwoWay);
			remarksEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsFilterByRemarks), BindingMode.TwoWay);

			var categoriesSwitch = new Switch();
			categoriesSwitch.SetBinding(Switch.IsToggledProperty, nameof(ReportsViewModel.IsCategoriesToggled), BindingMode.TwoWay);

			var categoriesView = new CollectionView { ItemTemplate = new DataTemplate(() => new CategoryItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate()) };
			categoriesView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ReportsViewModel.Categories), BindingMode.TwoWay);

			var incomeTitle = new Label();
			incomeTitle.SetBinding(Label.TextProperty, nameof(ReportsViewModel.IncomeTitle));

			IncomeLegend = new ChartLegend();
			incomeSerie = new PieSeries();
			incomeSerie.SetBinding(ChartSeries.ItemsSourceProperty, nameof(ReportsViewModel.IncomeSeries), BindingMode.TwoWay);

			var incomePieChart = new SfChart { Legend = IncomeLegend };
			incomePieChart.Series.Add(incomeSerie);
			incomePieChart.SetBinding(VisualElement.HeightRequestProperty, nameof(ReportsViewModel.IncomeHeightRequest), BindingMode.TwoWay);

			incomeBarSeries = new BarSeries();
			incomeBarSeries.SetBinding(ChartSeries.ItemsSourceProperty, nameof(ReportsViewModel.IncomeSeries), BindingMode.TwoWay);

			var incomeBarChart = new SfChart
			{
				PrimaryAxis = new CategoryAxis(),
				SecondaryAxis = new NumericalAxis()
			};
			incomeBarChart.Series.Add(incomeBarSeries);
			incomeBarChart.SetBinding(VisualElement.HeightRequestProperty, nameof(ReportsViewModel.IncomeHeightRequest), BindingMode.TwoWay);

			var incomeEmptyLabel = new Label { Text = "No data" };
			incomeEmptyLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ReportsViewModel.IsIncomeEmpty));

			var expenseTitle = new Label();
			expenseTitle.SetBinding(Label.TextProperty, nameof(ReportsViewModel.ExpenseTitle));

			ExpenseLegend = new ChartLegend();
			expenseSerie = new PieSeries();
			expenseSerie.SetBinding(ChartSeries.ItemsSourceProperty, nameof(ReportsViewModel.ExpenseSeries), BindingMode.TwoWay);

			var expensePieChart = new SfChart { Legend = ExpenseLegend };
			expensePieChart.Series.Add(expenseSerie);
			expensePieChart.SetBinding(VisualElement.HeightRequestProperty, nameof(ReportsViewModel.ExpenseHeightRequest), BindingMode.TwoWay);

			expenseBarSeries = new BarSeries();
			expenseBarSeries.SetBinding(ChartSeries.ItemsSourceProperty, nameof(ReportsViewModel.ExpenseSeries), BindingMode.TwoWay);

			var expenseBarChart = new SfChart
			{
				PrimaryAxis = new CategoryAxis(),
				SecondaryAxis = new NumericalAxis()
			};
			expenseBarChart.Series.Add(expenseBarSeries);
			expenseBarChart.SetBinding(VisualElement.HeightRequestProperty, nameof(ReportsViewModel.ExpenseHeightRequest), BindingMode.TwoWay);

			var dataView = new CollectionView
			{
				IsGrouped = true,
				GroupHeaderTemplate = CreateDateGroupHeaderTemplate(),
				ItemTemplate = TransactionItemTemplate
			};
			dataView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ReportsViewModel.DateItems));

			var layout = new StackLayout
			{
				Children =
				{
					accountSelector,
					periodPicker,
					fromLabel,
					fromDatePicker,
					toLabel,
					toDatePicker,
					incomeSwitch,
					expenseSwitch,
					loansSwitch,
					chartTypePicker,
					groupTypePicker,
					remarksSwitch,
					remarksEntry,
					categoriesSwitch,
					categoriesView,
					incomeTitle,
					incomePieChart,
					incomeBarChart,
					incomeEmptyLabel,
					expenseTitle,
					expensePieChart,
					expenseBarChart,
					dataView
				}
			};

			MainGrid.Children.Add(layout);
			Content = new ScrollView { Content = MainGrid };
		}
	}
}

#pragma warning restore CS1591
