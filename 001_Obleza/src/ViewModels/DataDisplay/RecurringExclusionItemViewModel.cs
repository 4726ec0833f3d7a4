/*
 * Wraps one exclusion of a recurring item as a bindable view model and renders it as a readable
 * label. The exclusion fields notify through SetProperty, but DisplayText has no backing field and
 * is rebuilt on every read. The Prev values and the Updated flag are plain auto-properties that
 * raise no notification when set.
 */
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using System;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.DataDisplay
{
    public class RecurringExclusionItemViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;
        private bool _isDeleted;
        private ExclusionType _exclusionType;
        private Month _excludedMonth;
        private DateTime _excludedRangeStart;
        private DateTime _excludedRangeEnd;

        public int Id { get; set; }
        public ItemType ItemType { get => ItemType.Exclusion; }

        public bool Updated { get; set; }
        public ExclusionType PrevExclusionType { get; set; }
        public Month PrevExcludedMonth { get; set; }
        public DateTime PrevExcludedRangeStart { get; set; }
        public DateTime PrevExcludedRangeEnd { get; set; }

        public bool IsSynced { get => _isSynced; set => SetProperty(ref _isSynced, value); }
        public bool IsDeleted { get => _isDeleted; set => SetProperty(ref _isDeleted, value); }
        public ExclusionType ExclusionType { get => _exclusionType; set => SetProperty(ref _exclusionType, value); }
        public Month ExcludedMonth { get => _excludedMonth; set => SetProperty(ref _excludedMonth, value); }
        public DateTime ExcludedRangeStart { get => _excludedRangeStart; set => SetProperty(ref _excludedRangeStart, value); }
        public DateTime ExcludedRangeEnd { get => _excludedRangeEnd; set => SetProperty(ref _excludedRangeEnd, value); }

        /// <summary>
        /// Needed because none of the setters raise a notification for DisplayText. Without this
        /// call, a bound label keeps showing the old text after ExclusionType, ExcludedMonth or the
        /// range dates change.
        /// </summary>
        public void Refresh()
        {
            //Refresh DisplayText
            OnPropertyChanged(nameof(RecurringExclusionItemViewModel.DisplayText));
        }

        /// <summary>
        /// Returns an empty string for any ExclusionType other than the three handled below. It
        /// does the same for Month when ExcludedMonth is zero or less.
        /// </summary>
        public string DisplayText
        {
            get
            {
                string exclusion = "";

                if (ExclusionType == ExclusionType.Month && ExcludedMonth > 0)
                {
                    // Builds a date on day 1 of the current year only to format the month name in
                    // the current culture. For example, a month value of 3 gives "March" under
                    // English. The cast therefore needs a value from 1 to 12, because DateTime
                    // rejects any other month.
                    exclusion = new DateTime(DateTime.Now.Year, (int)ExcludedMonth, 1).ToString("MMMM");
                }
                else if (ExclusionType == ExclusionType.DateRange)
                {
                    // Only month and day are compared here and the year is ignored, so the label
                    // shows no years. The same day gives "5 March", the same month gives "5 - 12
                    // March", and otherwise it gives "28 February - 3 March". When the months
                    // match, the start's month name is used.
                    if(ExcludedRangeStart.Month == ExcludedRangeEnd.Month)
                    {
                        if(ExcludedRangeStart.Day == ExcludedRangeEnd.Day)
                        {
                            return ExcludedRangeStart.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM");
                        }
                        else
                        {
                            return ExcludedRangeStart.Day.ToString() + " - " + ExcludedRangeEnd.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM");
                        }
                    }else
                        return ExcludedRangeStart.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM") + " - " + ExcludedRangeEnd.Day.ToString() + " " + ExcludedRangeEnd.ToString("MMMM");
                }
                else if (ExclusionType == ExclusionType.DateRangeNonRepetitive)
                {
                    // Same layout as the repeating range, but with years. When both ends share a
                    // year, the year is printed once at the end, for example "5 - 12 March"
                    // followed by the year. When the years differ, each end carries its own year.
                    if (ExcludedRangeStart.Year == ExcludedRangeEnd.Year)
                    {
                        if (ExcludedRangeStart.Month == ExcludedRangeEnd.Month)
                        {
                            if (ExcludedRangeStart.Day == ExcludedRangeEnd.Day)
                            {
                                return ExcludedRangeStart.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM") + " " + ExcludedRangeStart.Year.ToString();
                            }
                            else
                            {
                                return ExcludedRangeStart.Day.ToString() + " - " + ExcludedRangeEnd.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM") + " " + ExcludedRangeStart.Year.ToString();
                            }
                        }else
                            return ExcludedRangeStart.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM") + " - " + ExcludedRangeEnd.Day.ToString() + " " + ExcludedRangeEnd.ToString("MMMM") + " " + ExcludedRangeStart.Year.ToString();
                    }
                    else
                        return ExcludedRangeStart.Day.ToString() + " " + ExcludedRangeStart.ToString("MMMM") + " " + ExcludedRangeStart.Year.ToString()
                        + " - " + ExcludedRangeEnd.Day.ToString() + " " + ExcludedRangeEnd.ToString("MMMM") + " " + ExcludedRangeEnd.Year.ToString();
                }

                return exclusion;
            }
        }
    }
}
