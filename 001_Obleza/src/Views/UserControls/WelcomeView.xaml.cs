/*
 * Builds the welcome screen in code: a step indicator between Back and Next buttons, then buttons
 * for management pages, the calendar and skipping. Each binding uses a property name from
 * BalancesViewModel, so it resolves against whatever BindingContext the view receives. The three
 * Manage buttons share one navigation command and differ only in their ManagementPage parameter. A
 * nested converter maps the view model's WelcomeStep to the indicator's integer position.
 */
namespace Obleza.Views.UserControls
{
    using System;
    using System.Globalization;
    using Obleza.Contracts.Enums;
    using Obleza.ViewModels.Tabs;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeView : ContentView
    {
        public WelcomeView()
        {
            // Content is built once here; later changes reach the controls only through their
            // bindings.
            this.Content = this.CreateContent();
        }

        private View CreateContent()
        {
            var previousButton = new Button { Text = "Back" };
            previousButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.PrevStepCommand));

            var stepIndicator = new IndicatorView
            {
                Count = Enum.GetValues(typeof(WelcomeStep)).Length,
                HorizontalOptions = LayoutOptions.Center,
            };
            // TwoWay lets a position change on the indicator flow back into CurrentStep through
            // ConvertBack, and lets step changes move the dots.
            stepIndicator.SetBinding(
                IndicatorView.PositionProperty,
                nameof(BalancesViewModel.CurrentStep),
                BindingMode.TwoWay,
                new StepPositionConverter());

            var nextButton = new Button { Text = "Next" };
            nextButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.NextStepCommand));

            // The CommandParameter tells the shared navigation command which management page to
            // open.
            var manageAccountsButton = new Button { Text = "Manage", CommandParameter = ManagementPage.Accounts };
            manageAccountsButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.NavigateToManagementCommand));

            var manageCategoriesButton = new Button { Text = "Manage", CommandParameter = ManagementPage.Categories };
            manageCategoriesButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.NavigateToManagementCommand));

            var calendarButton = new Button { Text = "Calendar" };
            calendarButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.NavigateToCalendarCommand));

            var manageRemindersButton = new Button { Text = "Manage", CommandParameter = ManagementPage.Reminders };
            manageRemindersButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.NavigateToManagementCommand));

            var skipButton = new Button { Text = "Skip" };
            skipButton.SetBinding(Button.CommandProperty, nameof(BalancesViewModel.SkipCommand));

            return new StackLayout
            {
                Children =
                {
                    previousButton,
                    stepIndicator,
                    nextButton,
                    manageAccountsButton,
                    manageCategoriesButton,
                    calendarButton,
                    manageRemindersButton,
                    skipButton,
                },
            };
        }

        /// <summary>
        /// Casts between WelcomeStep and its underlying integer, so a step whose value is 2 maps to
        /// position 2 and back again.
        /// </summary>
        private sealed class StepPositionConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Null or any value that is not a WelcomeStep falls back to position 0.
                return value is WelcomeStep step ? (int)step : 0;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Input that is not an int yields default(WelcomeStep), whose underlying value is
                // 0.
                return value is int position ? (WelcomeStep)position : default(WelcomeStep);
            }
        }
    }
}
