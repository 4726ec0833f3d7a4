/*
 * Shows an account's transactions as a date-grouped list next to a chart, and scrolls the list
 * when a chart point is selected. The constructor installs item and group-header templates, and
 * the chart selection handler maps the selected point's day onto a list group.
 */
using System;
using System.Linq;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.ViewModels.Detail;
using Serilog;
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Detail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountDetailPage : InitializableContentPage
	{
		public AccountDetailPage()
		{
			InitializeComponent();
			// Transaction and recurring items each get their own template, chosen per item.
			transactionsCollectionView.ItemTemplate = new DateItemDataTemplateSelector
			{
				TransactionTemplate = CreateTransactionItemTemplate(),
				RecurringTemplate = CreateRecurringItemTemplate()
			};
			transactionsCollectionView.GroupHeaderTemplate = CreateDateHeaderTemplate();
		}

		private void OnEvolutionDayChanged(object sender, ChartSelectionEventArgs e)
		{
			if (e.SelectedSeries != null && e.SelectedSeries.SelectedDataPointIndex >= 0)
			{
				var dataPoints = (e.SelectedSeries.ItemsSource as ObservableRangeCollection<ChartDataPoint>);
				if (dataPoints != null)
				{
					try
					{
						var day = dataPoints
							.ElementAt(e.SelectedDataPointIndex)
							.XValue;

						// Scrolling happens only when the point's X value is an int.
						if (day is int)
						{
							var groupedTransactions =
								(transactionsCollectionView.ItemsSource as ObservableRangeCollection<
									Grouping<DateTime, IDateItem>>);

							if (groupedTransactions != null)
							{
								// This takes the first group in list order whose key's day is at
								// or below the selected day. For groups on days 20, 15 and 3,
								// selecting day 10 picks day 3. Selecting day 1 matches none, so
								// the last group is used.
								var first = groupedTransactions.FirstOrDefault(t => t.Key.Day <= (int) day);

								if (first == null)
								{
									first = groupedTransactions.LastOrDefault();
								}

								if (first != null)
								{
									// An empty group throws here, and the catch below logs it.
									var firstItem = first[0];

									transactionsCollectionView.ScrollTo(firstItem, null, ScrollToPosition.Center, true);
								}
							}
						}
					}
					catch (Exception ex)
					{
						Log.Error(ex.Message);
					}
				}

				if (e.SelectedSeries != null)
				{
					// The selection is cleared after each handled selection, whether or not the
					// list scrolled.
					e.SelectedSeries.SelectedDataPointIndex = -1;
				}
			}
		}
	}
}
