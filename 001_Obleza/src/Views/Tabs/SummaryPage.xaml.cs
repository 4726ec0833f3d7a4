/*
 * Builds the summary tab, coloring its charts from the app's color resources for the current OS
 * theme and sending chart taps to SummaryViewModel for navigation. The constructor attaches the
 * budget item template, finds the merged dictionary loaded from Styles/Colors.xaml, and gives the
 * month and year bar series one theme color each and the two pie series fixed six-color palettes.
 * The selection handlers report which bar or slice was tapped, await navigation, then reset the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfChart.XForms;
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using Obleza.Contracts.Enums;

namespace Obleza.Views.Tabs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SummaryPage : InitializableContentPage
	{
		private Color _incomeColor;
		private Color _expenseColor;

		public SummaryPage()
		{
			InitializeComponent();
			BindableLayout.SetItemTemplate(budgetsLayout, CreateBudgetItemTemplate());

			// If no merged dictionary matches, both color fields keep their default value and the
			// bar series get that instead.
			var colorsDictionary = Application.Current.Resources.MergedDictionaries.Where(md => md.Source.OriginalString.Contains("Styles/Colors.xaml")).FirstOrDefault();

			string settingColorTheme = string.Empty;
			// The theme is read only here in the constructor, so the colors follow the theme in
			// effect when the page was created.
			if (Application.Current.RequestedTheme == OSAppTheme.Dark)
			{
				settingColorTheme = "Dark";
			}
			else
			{
				settingColorTheme = "Light";
			}


			if (colorsDictionary != null)
			{
				// Builds keys such as ChartIncomeColor_Dark; each key must exist in the dictionary
				// and hold a Color, or the lookup or cast throws.
				this._incomeColor = (Color)colorsDictionary[$"ChartIncomeColor_{ settingColorTheme }"];
				this._expenseColor = (Color)colorsDictionary[$"ChartExpenseColor_{ settingColorTheme }"];
			}


			this.incomeSerie.ColorModel = new ChartColorModel() { Palette = ChartColorPalette.Custom, CustomBrushes = new List<Color>() { this._incomeColor } };
			this.expenseSerie.ColorModel = new ChartColorModel() { Palette = ChartColorPalette.Custom, CustomBrushes = new List<Color>() { this._expenseColor, } };
			this.yearIncomeSerie.ColorModel = new ChartColorModel() { Palette = ChartColorPalette.Custom, CustomBrushes = new List<Color>() { this._incomeColor } };
			this.yearExpenseSerie.ColorModel = new ChartColorModel() { Palette = ChartColorPalette.Custom, CustomBrushes = new List<Color>() { this._expenseColor } };

			this.expensePieSerie.ColorModel = new ChartColorModel()
			{
				Palette = ChartColorPalette.Custom,
				CustomBrushes = new List<Color>()
				{
					Color.FromHex("#fffa3e3e"), Color.FromHex("#fff9aa0a"), Color.FromHex("#ffecea0c"),
					Color.FromHex("#ff2195f3"), Color.FromHex("#ff0deed8"), Color.FromHex("#ffa8a3a3")
				}
			};
			this.incomePieSerie.ColorModel = new ChartColorModel()
			{
				Palette = ChartColorPalette.Custom,
				CustomBrushes = new List<Color>()
				{
					Color.FromHex("#ff00e635"), Color.FromHex("#ff00a927"), Color.FromHex("#ff9ae100"),
					Color.FromHex("#ff1ac7cb"), Color.FromHex("#ff006aa9"), Color.FromHex("#ff72997b")
				}
			};
		}

		private async void MonthChart_SelectionChanged(object sender, ChartSelectionEventArgs e)
		{
			if (this.BindingContext is SummaryViewModel vm && e.SelectedSeries != null && e.SelectedSeries.SelectedDataPointIndex != -1)
			{
				// Data point index 1 counts as this month; any other index, such as 0, passes
				// false.
				bool isThisMonth = e.SelectedDataPointIndex == 1;
				// Series are told apart by StyleId; every series other than incomeSerie opens
				// expense details.
				if (e.SelectedSeries.StyleId == "incomeSerie")
				{
					await vm.NavigateToMonthIncomeDetail(isThisMonth);
				}
				else
				{
					await vm.NavigateToMonthExpenseDetail(isThisMonth);
				}

				e.SelectedSeries.SelectedDataPointIndex = -1;  //清除點選背景
			}
		}

		private async void CategoryChart_SelectionChanged(object sender, ChartSelectionEventArgs e)
		{
			if (e.SelectedDataPointIndex != -1)
			{
				var vm = this.BindingContext as SummaryViewModel;

				SfChart chart = sender as SfChart;

				// Any pie series other than incomePieSerie is treated as expense.
				TransactionType transactionType = e.SelectedSeries.StyleId == "incomePieSerie" ?
					TransactionType.Income : TransactionType.Expense;

				// The slice index is passed directly as the category position.
				await vm.NavigateToCategoryDetail(e.SelectedDataPointIndex, transactionType);

				chart.Series[0].SelectedDataPointIndex = -1;  //清除Highlight
			}
		}
	}
}
