/*
 * A base view model keeps a selected date, lets the user step it a month back or forward or pick a
 * new one, and reloads data after each change unless IgnoreDateChange is set. When built with
 * shouldSyncDate true, the date is read from Helpers.GlobalData.SelectedDate in the constructor
 * and in Initialize, and written back after each change and in Finalize. Each date command marks
 * the model busy through SetBusy, which also refreshes CanExecute on the commands so month steps
 * are disabled while busy.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Base
{
    /// <summary>
    /// Shell navigation sets the ItemSaved property from the query parameter of the same name.
    /// </summary>
    [QueryProperty("ItemSaved", "ItemSaved")]
    public class DashboardViewModel : ItemsViewModelBase
    {
        private ICommand _prevMonthCommand;
        private ICommand _nextMonthCommand;
        private ICommand _changeDateCommand;

        private DateTime _selectedDate;
        protected bool _isInitialized;
        private bool _shouldSyncDate;
        /// <summary>
        /// True while a month step runs; DoChangeDate does nothing while it is set.
        /// </summary>
        private bool _settingMonth;
        /// <summary>
        /// When true, date changes still update the date and the global date but skip LoadData.
        /// </summary>
        protected bool IgnoreDateChange { get; set; }

        public DashboardViewModel(bool shouldSyncDate)
        {
            _shouldSyncDate = shouldSyncDate;

            if (shouldSyncDate)
            {
                SelectedDate = Helpers.GlobalData.SelectedDate;
            }
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            if (_shouldSyncDate)
            {
                SelectedDate = Helpers.GlobalData.SelectedDate;
            }
        }

        public override async Task Finalize()
        {
            await base.Finalize();

            if (_shouldSyncDate)
            {
                Helpers.GlobalData.SelectedDate = SelectedDate;
            }
        }

        public virtual DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public ICommand PrevMonthCommand
        {
            get
            {
                // Built once and then reused, so the RaiseCanExecuteChanged calls in SetBusy reach
                // the same instance the view is bound to.
                return _prevMonthCommand ??
                       (_prevMonthCommand =
                           new AsyncCommand(DoPrevMonth, CanExecuteDateCommand));
            }
        }

        public ICommand ChangeDateCommand
        {
            get
            {
                return _changeDateCommand ??
                       (_changeDateCommand =
                           new AsyncCommand(DoChangeDate));
            }
        }

        public ICommand NextMonthCommand
        {
            get
            {
                return _nextMonthCommand ??
                       (_nextMonthCommand =
                           new AsyncCommand(DoNextMonth, CanExecuteDateCommand));
            }
        }

        private bool CanExecuteDateCommand(object arg)
        {
            return !IsBusy;
        }

        private async Task DoPrevMonth()
        {
            _settingMonth = true;
            SetBusy(true);
            // Skips the step for DateTime.MinValue, for which AddMonths(-1) would throw.
            if (SelectedDate > DateTime.MinValue)
            {
                SelectedDate = SelectedDate.AddMonths(-1);
                OnPropertyChanged(nameof(SelectedDate));

                if (_shouldSyncDate)
                {
                    Helpers.GlobalData.SelectedDate = SelectedDate;
                }

                if (!IgnoreDateChange)
                {
                    await LoadData();
                }
            }
            SetBusy(false);
            _settingMonth = false;
        }

        private async Task DoChangeDate()
        {
            if (!_settingMonth)
            {
                // In this class the SelectedDate getter returns _selectedDate, so the first test
                // is false unless a subclass overrides the property. The branch then runs whenever
                // syncing is off, or when the global date differs: with a global date of 1 March
                // and a selected date of 1 April it reloads, and with both on 1 April it does
                // nothing.
                if (SelectedDate != _selectedDate || (!_shouldSyncDate ||
                                                      (_shouldSyncDate &&
                                                       SelectedDate !=
                                                       Helpers.GlobalData.SelectedDate)))
                {
                    SetBusy(true);
                    // Writing the field's value back through the virtual setter lets a subclass
                    // override react to the new date.
                    SelectedDate = _selectedDate;
                    OnPropertyChanged(nameof(SelectedDate));

                    if (_shouldSyncDate)
                    {
                        Helpers.GlobalData.SelectedDate = SelectedDate;
                    }

                    if (!IgnoreDateChange)
                    {
                        await LoadData();
                    }
                    SetBusy(false);
                }
            }
        }

        private async Task DoNextMonth()
        {
            _settingMonth = true;
            SetBusy(true);
            SelectedDate = SelectedDate.AddMonths(1);
            OnPropertyChanged(nameof(SelectedDate));

            if (_shouldSyncDate)
            {
                Helpers.GlobalData.SelectedDate = SelectedDate;
            }

            if (!IgnoreDateChange)
            {
                await LoadData();
            }
            SetBusy(false);
            _settingMonth = false;
        }

        /// <summary>
        /// The method is async void, so callers continue at once. IsBusy changes immediately, and
        /// the commands re-query CanExecute only after the 20 ms delay, reading IsBusy as it is at
        /// that moment.
        /// </summary>
        private async void SetBusy(bool value)
        {
            IsBusy = value;
            await Task.Delay(20);
            ((AsyncCommand)PrevMonthCommand).RaiseCanExecuteChanged();
            ((AsyncCommand)NextMonthCommand).RaiseCanExecuteChanged();
            ((AsyncCommand)ChangeDateCommand).RaiseCanExecuteChanged();
        }

        protected override void UpdateGridMargin()
        {
            var insetsService = DependencyService.Get<Contracts.Interfaces.Services.IInsetsService>();

            // If no implementation is registered, the lookup gives null and GridMargin keeps its
            // previous value.
            if (insetsService != null)
            {
                double top = insetsService.GetSafeAreaTop(ConsiderNavBar);
                double bottom = insetsService.GetSafeAreaBottom(BottomMargin);
                double left = insetsService.GetSafeAreaLeft();
                double right = insetsService.GetSafeAreaRight();

                GridMargin = new Thickness(left, top, right, bottom);
            }
        }
    }
}
