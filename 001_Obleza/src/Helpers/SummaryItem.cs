/*
 * Bindable holder for summary figures and chart data: monthly actual and forecast amounts, yearly
 * totals, overall balances, pending recurring and budget amounts, and income and expense series.
 * Every property is only stored here; none is computed from another. Each setter goes through
 * ObservableObject.SetProperty, which raises PropertyChanged when the value changes, so bound
 * views refresh once a caller assigns the new figures.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.Helpers
{
	public class SummaryItem : ObservableObject
	{
		/// <summary>
		/// Backing fields, one per public property. Write them through the properties only, or
		/// bindings will not be told about the change.
		/// </summary>
		private double _monthActualIncome;
		private double _monthActualExpense;
		private double _monthActualBalance;
		private double _monthForecastIncome;
		private double _monthForecastExpense;
		private double _monthForecastBalance;
		private double _monthTotalBalance;
		private double _yearIncome;
		private double _yearExpense;
		private double _yearBalance;
		private double _totalActualBalance;
		private double _totalForecastBalance;
		private double _monthPendingRecurringIncome;
		private double _monthPendingRecurringExpense;
		private double _monthPendingBudgetExpense;
		private ObservableRangeCollection<ChartDataPoint> _incomeSeries;
		private ObservableRangeCollection<ChartDataPoint> _expenseSeries;
		private ObservableRangeCollection<ChartDataPoint> _yearIncomeSeries;
		private ObservableRangeCollection<ChartDataPoint> _yearExpenseSeries;
		private CategorySeriesItem _incomeCategorySeries;
		private CategorySeriesItem _expenseCategorySeries;
		private bool _isIncomeEmpty;
		private bool _isExpenseEmpty;

		/// <summary>
		/// Flags set by the caller. Nothing in this class ties them to the contents of the income
		/// or expense series.
		/// </summary>
		public bool IsIncomeEmpty
		{
			get => _isIncomeEmpty;
			set => SetProperty(ref _isIncomeEmpty, value);
		}

		public bool IsExpenseEmpty
		{
			get => _isExpenseEmpty;
			set => SetProperty(ref _isExpenseEmpty, value);
		}

		#region Monthly

		/// <summary>
		/// Monthly figures are split into actual, forecast and a month total. This class does not
		/// check that these values agree with one another.
		/// </summary>
		public double MonthActualIncome
		{
			get => _monthActualIncome;
			set => SetProperty(ref _monthActualIncome, value);
		}

		public double MonthActualExpense
		{
			get => _monthActualExpense;
			set => SetProperty(ref _monthActualExpense, value);
		}

		public double MonthActualBalance
		{
			get => _monthActualBalance;
			set => SetProperty(ref _monthActualBalance, value);
		}

		public double MonthForecastIncome
		{
			get => _monthForecastIncome;
			set => SetProperty(ref _monthForecastIncome, value);
		}

		public double MonthForecastExpense
		{
			get => _monthForecastExpense;
			set => SetProperty(ref _monthForecastExpense, value);
		}

		public double MonthForecastBalance
		{
			get => _monthForecastBalance;
			set => SetProperty(ref _monthForecastBalance, value);
		}
		/// <summary>
		/// Kept as a separate stored value rather than derived from the other monthly figures.
		/// </summary>
		public double MonthTotalBalance
		{
			get => _monthTotalBalance;
			set => SetProperty(ref _monthTotalBalance, value);
		}

		#endregion

		#region Yearly

		/// <summary>
		/// Yearly totals are set independently of YearIncomeSeries and YearExpenseSeries.
		/// </summary>
		public double YearIncome
		{
			get => _yearIncome;
			set => SetProperty(ref _yearIncome, value);
		}

		public double YearExpense
		{
			get => _yearExpense;
			set => SetProperty(ref _yearExpense, value);
		}

		public double YearBalance
		{
			get => _yearBalance;
			set => SetProperty(ref _yearBalance, value);
		}

		#endregion

		#region Total

		/// <summary>
		/// Overall balance values, actual and forecast, as the caller supplies them.
		/// </summary>
		public double TotalActualBalance
		{
			get => _totalActualBalance;
			set => SetProperty(ref _totalActualBalance, value);
		}

		public double TotalForecastBalance
		{
			get => _totalForecastBalance;
			set => SetProperty(ref _totalForecastBalance, value);
		}

		#endregion

		#region Pending

		/// <summary>
		/// Pending amounts still expected in the month, kept apart for recurring items and for
		/// budgets.
		/// </summary>
		public double MonthPendingRecurringIncome
		{
			get => _monthPendingRecurringIncome;
			set => SetProperty(ref _monthPendingRecurringIncome, value);
		}

		public double MonthPendingRecurringExpense
		{
			get => _monthPendingRecurringExpense;
			set => SetProperty(ref _monthPendingRecurringExpense, value);
		}

		public double MonthPendingBudgetExpense
		{
			get => _monthPendingBudgetExpense;
			set => SetProperty(ref _monthPendingBudgetExpense, value);
		}

		#endregion

		#region Series

		/// <summary>
		/// Assigning a new collection raises PropertyChanged. Adding to the existing
		/// ObservableRangeCollection notifies through the collection's own CollectionChanged
		/// instead.
		/// </summary>
		public ObservableRangeCollection<ChartDataPoint> IncomeSeries
		{
			get => _incomeSeries;
			set => SetProperty(ref _incomeSeries, value);
		}
		public ObservableRangeCollection<ChartDataPoint> ExpenseSeries
		{
			get => _expenseSeries;
			set => SetProperty(ref _expenseSeries, value);
		}

		public ObservableRangeCollection<ChartDataPoint> YearIncomeSeries
		{
			get => _yearIncomeSeries;
			set => SetProperty(ref _yearIncomeSeries, value);
		}
		public ObservableRangeCollection<ChartDataPoint> YearExpenseSeries
		{
			get => _yearExpenseSeries;
			set => SetProperty(ref _yearExpenseSeries, value);
		}
		/// <summary>
		/// Category breakdowns for income and expense. Each is one CategorySeriesItem object that
		/// is replaced as a whole.
		/// </summary>
		public CategorySeriesItem IncomeCategorySeries
		{
			get => _incomeCategorySeries;
			set => SetProperty(ref _incomeCategorySeries, value);
		}
		public CategorySeriesItem ExpenseCategorySeries
		{
			get => _expenseCategorySeries;
			set => SetProperty(ref _expenseCategorySeries, value);
		}
		#endregion
	}
}
