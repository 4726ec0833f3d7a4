/*
 * Builds the page's controls in code, binds each to view-model members, and stacks them vertically
 * inside a margin-bound grid.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.Tools;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Obleza.Views.Tools
{
	public partial class ExportDataPage : InitializableContentPage
	{
		/// <summary>
		/// Unlike the other controls, the grid is kept as a field rather than a local.
		/// </summary>
		private global::Syncfusion.SfDataGrid.XForms.SfDataGrid dataGrid;

		private void InitializeComponent()
		{
			var root = new Grid();
			root.SetBinding(View.MarginProperty, nameof(ExportDataViewModel.GridMargin));

			var settingsButton = new Button();
			settingsButton.SetBinding(Button.CommandProperty, nameof(ExportDataViewModel.GoToSettingsCommand));

			var dataButton = new Button();
			dataButton.SetBinding(Button.CommandProperty, nameof(ExportDataViewModel.GoToDataCommand));

			var accountSelector = new ContentView();
			accountSelector.SetBinding(BindableObject.BindingContextProperty, nameof(ExportDataViewModel.AccountSelector));

			var fieldSeparatorEntry = new Entry();
			fieldSeparatorEntry.SetBinding(Entry.TextProperty, nameof(ExportDataViewModel.FieldSeparator));

			var fieldSeparatorErrorsLabel = new Label();
			fieldSeparatorErrorsLabel.SetBinding(Label.TextProperty, nameof(ExportDataViewModel.FieldSeparatorErrors));

			var fieldQuoteEntry = new Entry();
			fieldQuoteEntry.SetBinding(Entry.TextProperty, nameof(ExportDataViewModel.FieldQuote));

			var fieldQuoteErrorsLabel = new Label();
			fieldQuoteErrorsLabel.SetBinding(Label.TextProperty, nameof(ExportDataViewModel.FieldQuoteErrors));

			var periodTypePicker = new Picker();
			periodTypePicker.SetBinding(Picker.ItemsSourceProperty, nameof(ExportDataViewModel.PeriodTypes));
			periodTypePicker.SetBinding(Picker.SelectedItemProperty, nameof(ExportDataViewModel.PeriodType));

			var fromLabel = new Label();
			fromLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ExportDataViewModel.IsRangeSelected));

			var fromDatePicker = new DatePicker();
			fromDatePicker.SetBinding(DatePicker.DateProperty, nameof(ExportDataViewModel.FromDate));
			fromDatePicker.SetBinding(VisualElement.IsVisibleProperty, nameof(ExportDataViewModel.IsRangeSelected));

			var toLabel = new Label();
			toLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ExportDataViewModel.IsRangeSelected));

			var toDatePicker = new DatePicker();
			toDatePicker.SetBinding(DatePicker.DateProperty, nameof(ExportDataViewModel.ToDate));
			toDatePicker.SetBinding(VisualElement.IsVisibleProperty, nameof(ExportDataViewModel.IsRangeSelected));

			var incomeCheckBox = new CheckBox();
			incomeCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ExportDataViewModel.IsIncomeActive));

			var expenseCheckBox = new CheckBox();
			expenseCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ExportDataViewModel.IsExpenseActive));

			var transferCheckBox = new CheckBox();
			transferCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ExportDataViewModel.IsTransferActive));

			var loansCheckBox = new CheckBox();
			loansCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ExportDataViewModel.IsLoansActive));

			var filterByRemarksCheckBox = new CheckBox();
			filterByRemarksCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ExportDataViewModel.IsFilterByRemarks));

			var filterByRemarksEntry = new Entry();
			filterByRemarksEntry.SetBinding(Entry.TextProperty, nameof(ExportDataViewModel.FilterByRemarksText));
			filterByRemarksEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(ExportDataViewModel.IsFilterByRemarks));

			var categoriesSwitch = new Switch();
			categoriesSwitch.SetBinding(Switch.IsToggledProperty, nameof(ExportDataViewModel.IsCategoriesToggled));

			var categoriesView = new CollectionView();
			categoriesView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ExportDataViewModel.Categories));
			categoriesView.ItemTemplate = LoadDataTemplate();

			dataGrid = new global::Syncfusion.SfDataGrid.XForms.SfDataGrid();
			dataGrid.SetBinding(global::Syncfusion.SfDataGrid.XForms.SfDataGrid.ItemsSourceProperty, nameof(ExportDataViewModel.ExportItems));

			var emptyLabel = new Label();
			emptyLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ExportDataViewModel.IsItemsEmpty));

			var exportButton = new Button();
			exportButton.SetBinding(Button.CommandProperty, nameof(ExportDataViewModel.ExportToCSVCommand));

			var excelButton = new Button();
			excelButton.Clicked += Button_Clicked;

			var layout = new StackLayout
			{
				Children =
				{
					settingsButton,
					dataButton,
					accountSelector,
					fieldSeparatorEntry,
					fieldSeparatorErrorsLabel,
					fieldQuoteEntry,
					fieldQuoteErrorsLabel,
					periodTypePicker,
					fromLabel,
					fromDatePicker,
					toLabel,
					toDatePicker,
					incomeCheckBox,
					expenseCheckBox,
					transferCheckBox,
					loansCheckBox,
					filterByRemarksCheckBox,
					filterByRemarksEntry,
					categoriesSwitch,
					categoriesView,
					dataGrid,
					emptyLabel,
					exportButton,
					excelButton
				}
			};

			root.Children.Add(layout);
			Content = root;
		}
	}
}
