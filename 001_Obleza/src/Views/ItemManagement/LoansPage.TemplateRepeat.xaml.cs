/*
 * Builds the row template for the loans page: labels and a progress bar, each bound by property
 * name to a RecurringItemViewModel member, stacked vertically. Each time the template is used, its
 * factory creates a fresh set of controls. The constructor sets nothing up, and the template
 * method is static, so it reads no page state.
 */
using System;
using Obleza.ViewModels.Item;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

using Obleza.ViewModels.DataDisplay;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels;

namespace Obleza.Views.ItemManagement
{
    public partial class LoansPage : InitializableContentPage
    {
        public LoansPage()
        {
        }

        /// <summary>
        /// Bindings name only paths, so the controls show values from whatever object becomes each
        /// row's BindingContext.
        /// </summary>
        private static DataTemplate CreateLoanTemplate()
        {
            // This lambda runs once per created row, so no control is shared between rows.
            return new DataTemplate(() =>
            {
                var loanName = new Label { FontAttributes = FontAttributes.Bold };
                // Using nameof means renaming a view-model property breaks the build instead of
                // silently emptying this label.
                loanName.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.LoanName));

                var initialDate = new Label();
                initialDate.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.InitialDate));

                var date = new Label();
                date.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.Date));

                var paidAmount = new Label();
                paidAmount.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.PaidAmount));

                var loanAmount = new Label();
                loanAmount.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.LoanAmount));

                var rate = new Label();
                rate.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.Rate));

                var estimatedAmount = new Label();
                estimatedAmount.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.EstimatedAmount));

                var frequency = new Label();
                frequency.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.Frequency));

                var pendingAmount = new Label();
                pendingAmount.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.LoanPendingAmount));

                var progress = new ProgressBar();
                // Xamarin.Forms treats Progress as a fraction from 0 to 1, so 0.25 fills a quarter
                // of the bar.
                progress.SetBinding(ProgressBar.ProgressProperty, nameof(RecurringItemViewModel.Progress));

                var progressText = new Label();
                progressText.SetBinding(Label.TextProperty, nameof(RecurringItemViewModel.ProgressText));

                // Children order is the top-to-bottom display order.
                return new StackLayout
                {
                    Children =
                    {
                        loanName,
                        initialDate,
                        date,
                        paidAmount,
                        loanAmount,
                        rate,
                        estimatedAmount,
                        frequency,
                        pendingAmount,
                        progress,
                        progressText
                    }
                };
            });
        }
    }
}
