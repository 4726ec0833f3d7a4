/*
 * Builds the budgets page: binds it to its view model and gives the base page a timer, the logger
 * as a performance service, the insights service and the finance page-load event to measure.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Services;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemManagement;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetsPage : InitializableContentPage
    {
        /// <summary>
        /// Uses a timer with a 1000 ms interval when none is supplied.
        /// </summary>
        public BudgetsPage(BudgetsViewModel viewModel) : this(viewModel, new Timer(1000))
        {
        }

        public BudgetsPage(BudgetsViewModel viewModel, Timer performanceTimer)
            : base(performanceTimer, viewModel.AppLogger as IPerformanceService, viewModel.InsightsService, PerformanceEvents.FinancePageLoadTimeMilliseconds)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
