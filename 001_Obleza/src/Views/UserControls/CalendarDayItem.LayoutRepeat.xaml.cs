/*
 * Builds the calendar day cell in code: a grid with the day number above a wrap layout that
 * renders each of the day's Reminders through LoadDataTemplate.
 */
using Obleza.CustomControls;
using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarDayItem : ContentView
    {
        /// <summary>
        /// Holds a row for the day number above a star row of reminders; its visibility binds to
        /// the day's IsVisible.
        /// </summary>
        private Grid dayGrid;
        /// <summary>
        /// Reminder templates bind their size to this view's Width, so it must be assigned before
        /// any item is templated.
        /// </summary>
        private WrapLayoutView wrap;

        public CalendarDayItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tapping the grid or the label passes the bound day as command parameter.
        /// </summary>
        private void InitializeComponent()
        {
            dayGrid = new Grid();
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            dayGrid.SetBinding(IsVisibleProperty, nameof(CalendarItemViewModel.IsVisible));

            var dayTap = new TapGestureRecognizer();
            dayTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            dayGrid.GestureRecognizers.Add(dayTap);

            wrap = new WrapLayoutView();
            BindableLayout.SetItemsSource(wrap, null);
            wrap.SetBinding(BindableLayout.ItemsSourceProperty, nameof(CalendarItemViewModel.Reminders));
            BindableLayout.SetItemTemplate(wrap, new DataTemplate(LoadDataTemplate));

            var dayNumberLabel = new Label();
            dayNumberLabel.SetBinding(Label.TextProperty, nameof(CalendarItemViewModel.DayNumber));

            var numberTap = new TapGestureRecognizer();
            numberTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            dayNumberLabel.GestureRecognizers.Add(numberTap);

            Grid.SetRow(dayNumberLabel, 0);
            Grid.SetRow(wrap, 1);
            dayGrid.Children.Add(dayNumberLabel);
            dayGrid.Children.Add(wrap);

            Content = dayGrid;
        }
    }
}
