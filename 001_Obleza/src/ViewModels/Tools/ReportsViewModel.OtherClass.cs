/*
 * Holds report and chart data for binding: lists for the distribution, box-and-whisker,
 * stacked-column, scatter, spline, trend and running-average charts, the date range and period
 * label, axis labels and grouping settings. No member here computes anything, so every list other
 * than Datasource stays null until a caller assigns it. ChartSeriesGroupModes lists the ways a
 * series can be grouped.
 */
using System;
using System.Collections.Generic;
using Syncfusion.SfDataGrid.XForms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Models.Analytics;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Obleza.Renderers;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Point = Syncfusion.SfChart.XForms.Point;

namespace Obleza.ViewModels.Tools
{
    public class ReportsViewModel : ToolsViewModelBase
    {
        public List<DoubleStringBind> Datasource { get; set; } = new List<DoubleStringBind>();
        public List<NormalDistribution> NormalDistData { get; set; }
        public List<BoxNWhiskerData> boxwhisker { get; set; }
        public List<StackedColumn100Series> CategoryStackedColumnValues { get; set; }
        public Scatter<double, double> scatterdata { get; set; }
        public List<Point> spline { get; set; }
        public List<Point> TrendData { get; set; }
        public DataCache Data { get; set; }
        public List<DateAndValue> RunningAverage { get; set; }
        public List<DateAndValue> RunningAveragePrevious { get; set; }
        /// <summary>
        /// Defaults to midnight on 1 January of the year current when the instance is created.
        /// </summary>
        public DateTime FromDate { get; set; } = new DateTime(DateTime.Now.Year, 1, 1);
        /// <summary>
        /// The first day of next year minus one day, so midnight on 31 December of the current
        /// year; any later time on that day falls after ToDate.
        /// </summary>
        public DateTime ToDate { get; set; } = new DateTime(DateTime.Now.Year + 1, 1, 1).AddDays(-1);
        public string Period { get; set; } = Translate.AllDates;
        public string Graph { get; set; } 

        public string ColumnLabel { get; set; }
        public string RowLabel { get; set; }
        public TransactionType TransactionType { get; set; }
        /// <summary>
        /// Starts as Category, the enum's first member, until a caller sets it.
        /// </summary>
        public ChartSeriesGroupModes SeriesGroupMode { get; set; }

        /// <summary>
        /// An int, not a bool, and no member here sets or reads it.
        /// </summary>
        public int GraphsVisibility { get; set; }

        public List<CategoryValue> CategoryValues{ get; set; }
    }

    public enum ChartSeriesGroupModes
    {
        Category,
        Subcategory,
        Amount,
    }
}
