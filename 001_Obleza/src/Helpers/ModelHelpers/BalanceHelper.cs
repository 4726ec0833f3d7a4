/*
 * Turns a per-day balance dictionary for one month into chart points and matching point colours.
 * It walks each calendar day of the month containing selectedDate, adds one point per day with the
 * day number as X, and picks each colour by the balance's sign and by whether the day is after
 * today.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obleza.Models;
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.Helpers.ModelHelpers
{
	public static class BalanceHelper
	{
		public static async Task<EvolutionData> GetMonthBalanceEvolution(DateTime selectedDate, Dictionary<DateTime, double> monthEvolution)
		{
			var balanceEvolutionSeries = new ObservableRangeCollection<ChartDataPoint>();
			var balanceColors = new ObservableRangeCollection<Color>();
			var data = new EvolutionData();
			
			try
			{
				// monthEvolution must hold a midnight key for every day of the month. A missing
				// day throws KeyNotFoundException, which the catch below writes out, and the
				// points gathered up to that day are still returned.
				await Task.Run(() =>
				{
					var startDate = new DateTime(selectedDate.Year, selectedDate.Month, 1, 0, 0, 0);
					var endDate = new DateTime(selectedDate.Year, selectedDate.Month, DateTime.DaysInMonth(selectedDate.Year, selectedDate.Month), 23, 59, 59);

					var dailyDate = startDate;
					var dailyEvolution = 0.0;

					// Keys step by whole days from midnight on the 1st. The last day's midnight is
					// still at or before endDate (23:59:59), so it is included. The day after goes
					// past endDate and ends the loop.
					do
					{
						dailyEvolution = monthEvolution[dailyDate];
						balanceEvolutionSeries.Add(new ChartDataPoint(dailyDate.Day, dailyEvolution));
						balanceColors.Add(GetBalanceColor(dailyDate, dailyEvolution));
						dailyDate = dailyDate.AddDays(1);

					} while (dailyDate <= endDate);
				});
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}

			data.ChartPoints = balanceEvolutionSeries;
			data.BalanceColors = balanceColors;

			return data;
		}

		private static Color GetBalanceColor(DateTime currentDate, double currentBalance)
		{
			Color pointColor;

			if (currentBalance >= 0)
			{
				pointColor = Color.Lime;
			}
			else
			{
				pointColor = Color.Red;
			}

			// Dates here are at midnight, so today itself is not later than DateTime.Today. Only
			// later days get the fixed hex colours instead of Lime or Red.
			if (currentDate > DateTime.Today)
			{
				if (currentBalance >= 0)
				{
					pointColor = Color.FromHex("#ff004800");
				}
				else
				{
					pointColor = Color.FromHex("#ff5d0000");
				}
			}

			return pointColor;
		}
	}
}
