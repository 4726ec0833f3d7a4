/*
 * Holds the bindable state of one calendar day cell: its day number, date, selection and
 * visibility flags, and the recurring items shown on it. Each settable property goes through
 * SetProperty, so bindings are notified only when a value really changes. IsToday is computed from
 * ItemDate and is refreshed each time the date is set.
 */
using System;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.Helpers
{
    public class CalendarItemViewModel : ObservableObject
    {
        private int dayNumber;
        private bool isSelected;
        private DateTime itemDate;
        private bool isVisible;
        private ObservableRangeCollection<RecurringItemViewModel> reminders;


        public CalendarItemViewModel()
        {
            // Created empty here so Reminders is not null unless a caller assigns null through the
            // setter.
            reminders = new ObservableRangeCollection<RecurringItemViewModel>();
        }

        public int DayNumber
        {
            get => dayNumber;
            set => SetProperty(ref dayNumber, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public DateTime ItemDate
        {
            get => itemDate;
            set
            {
                SetProperty(ref itemDate, value);
                // IsToday has no backing field, so the date setter raises its change notice
                // itself, even when SetProperty found the date unchanged.
                OnPropertyChanged(nameof(IsToday));
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
        

        public ObservableRangeCollection<RecurringItemViewModel> Reminders
        {
            get => reminders;
            set => SetProperty(ref reminders, value);
        }

        public bool IsToday
        {
            get
            {
                // Only the date part is compared, so an ItemDate of today at 14:30 gives true.
                return ItemDate.Date == DateTime.Today;
            }
        }
    }
}
