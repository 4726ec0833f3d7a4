/*
 * Shows a calendar tab whose transactions list appears only when MainGrid is wide enough, and
 * scrolls that list when the view model sends a "ScrollToItem" message. The view model is read
 * from BindingContext on appearing, and the list's visibility is set again on every size change.
 * The message subscription lasts only while the page is on screen.
 */
using Obleza.ViewModels.Tabs;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : InitializableContentPage
    {
        /// <summary>
        /// Set only in OnAppearing, so size changes before the first appearing leave
        /// ShowTransactions untouched.
        /// </summary>
        private CalendarViewModel _vm;

        public CalendarPage()
        {
            InitializeComponent();
            transactionsCollectionView.ItemTemplate = CreateTransactionItemTemplate();
            transactionsCollectionView.GroupHeaderTemplate = CreateDateGroupHeaderTemplate();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<CalendarViewModel, ScrollToItemMessage>(this, "ScrollToItem", OnScrollToItem);

            _vm = BindingContext as CalendarViewModel;

            if (_vm != null)
            {
                var isWideScreen = ScreenHelper.IsWideScreen(MainGrid.Width);
                _vm.ShowTransactions = isWideScreen;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (_vm != null)
            {
                // Reads MainGrid.Width rather than the page width passed in.
                var isWideScreen = ScreenHelper.IsWideScreen(MainGrid.Width);
                _vm.ShowTransactions = isWideScreen;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing, so a hidden page ignores scroll
            // requests.
            MessagingCenter.Unsubscribe<CalendarViewModel, ScrollToItemMessage>(this, "ScrollToItem");
        }

        private void OnScrollToItem(CalendarViewModel arg1, ScrollToItemMessage message)
        {
            // Requests are dropped while the list is hidden, as on narrow screens.
            if (message != null && _vm != null && _vm.ShowTransactions)
            {
                transactionsCollectionView.ScrollTo(message.Item, null, ScrollToPosition.Center, true);
            }
        }
    }
}
