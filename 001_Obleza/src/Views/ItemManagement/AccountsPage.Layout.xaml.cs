/*
 * Builds the accounts page in code, binding a new AccountsViewModel to a three-row grid: a legend,
 * a swipe hint, and the grouped account list, with empty-state, add-button and busy/sync overlays
 * on top, each shown or hidden by view-model flags.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using FFImageLoading.Svg.Forms;

using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountsPage : InitializableContentPage
    {
        private void InitializeComponent()
        {
            Title = Translate("AccountsString");
            Shell.SetTabBarIsVisible(this, false);
            this.SetOnAppTheme<object>(BackgroundColorProperty, GetResource("PageBackground_Light"), GetResource("PageBackground_Dark"));
            Shell.SetNavBarIsVisible(this, true);
            BindingContext = new AccountsViewModel();

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.SetBinding(View.MarginProperty, new Binding("GridMargin"));

            // Legend
            var legendFrame = new Frame
            {
                Style = (Style)GetResource("LegendFrameStyle"),
                Margin = new Thickness(8, 8, 8, 0),
                Padding = new Thickness(2),
                IsVisible = false
            };
            Grid.SetRow(legendFrame, 0);
            var legendTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsAnySyncPending"),
                Value = "True"
            };
            legendTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            legendFrame.Triggers.Add(legendTrigger);

            var legendStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var legendFlex = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.Start,
                AlignContent = FlexAlignContent.Start
            };

            var syncPendingStack = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0) };
            syncPendingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAnySyncPending"));
            var syncBox = new BoxView
            {
                CornerRadius = new CornerRadius(2),
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(16, 2, 2, 2)
            };
            syncBox.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, GetResource("SyncColor_Light"), GetResource("SyncColor_Dark"));
            syncPendingStack.Children.Add(syncBox);
            syncPendingStack.Children.Add(new Label
            {
                Text = Translate("SyncPendingString"),
                Style = (Style)GetResource("LegendLabelStyle")
            });
            legendFlex.Children.Add(syncPendingStack);

            var defaultStack = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0) };
            defaultStack.Children.Add(new SvgCachedImage
            {
                Source = LoadImage("Buttons.default"),
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(16, 2, 2, 2),
                Style = (Style)GetResource("RoundButtonImageStyle")
            });
            defaultStack.Children.Add(new Label
            {
                Text = Translate("DefaultString"),
                Style = (Style)GetResource("LegendLabelStyle")
            });
            legendFlex.Children.Add(defaultStack);

            legendStack.Children.Add(legendFlex);
            legendFrame.Content = legendStack;
            grid.Children.Add(legendFrame);

            // Swipe hint
            var swipeLabel = new Label
            {
                Text = Translate("SwipeLeftForActionsString"),
                Style = (Style)GetResource("SmallInfoLabelStyle"),
                IsVisible = false
            };
            Grid.SetRow(swipeLabel, 1);
            var swipeTrigger = new MultiTrigger(typeof(Label));
            swipeTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsWindows"), Value = "False" });
            swipeTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsItemsEmpty"), Value = "False" });
            swipeTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            swipeLabel.Triggers.Add(swipeTrigger);
            grid.Children.Add(swipeLabel);

            // Accounts list
            var collectionView = new CollectionView
            {
                Margin = new Thickness(4, 8),
                BackgroundColor = Color.Transparent,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                IsGrouped = true,
                SelectionMode = SelectionMode.None,
                Footer = new Grid { HeightRequest = 58 },
                GroupHeaderTemplate = CreateGroupHeaderTemplate(),
                GroupFooterTemplate = CreateGroupFooterTemplate(),
                ItemTemplate = new DataTemplate(() => new AccountItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate())
            };
            Grid.SetRow(collectionView, 2);
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AccountGroups"));
            grid.Children.Add(collectionView);

            // Empty list
            var emptyStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emptyStack, 1);
            Grid.SetRowSpan(emptyStack, 2);
            emptyStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemsEmpty"));
            var emptyTap = new TapGestureRecognizer();
            emptyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddItemCommand"));
            emptyStack.GestureRecognizers.Add(emptyTap);
            emptyStack.Children.Add(new SvgCachedImage
            {
                Source = LoadImage("Items.account"),
                Style = (Style)GetResource("EmptyListImageStyle")
            });
            emptyStack.Children.Add(new Label
            {
                Text = Translate("EmptyAccountsString"),
                Style = (Style)GetResource("InfoLabelStyle")
            });
            grid.Children.Add(emptyStack);

            // Add button
            var addFrame = new Frame { Style = (Style)GetResource("AddItemFrameButtonStyle") };
            Grid.SetRow(addFrame, 2);
            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddItemCommand"));
            addFrame.GestureRecognizers.Add(addTap);
            addFrame.Content = new SvgCachedImage
            {
                Source = LoadImage("Buttons.add"),
                Style = (Style)GetResource("RoundButtonImageStyle")
            };
            grid.Children.Add(addFrame);

            // Busy and sync indicators
            var busyView = new BusyView();
            Grid.SetRow(busyView, 0);
            Grid.SetRowSpan(busyView, 3);
            busyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            grid.Children.Add(busyView);

            var syncStatusView = new SyncStatusView { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(syncStatusView, 0);
            Grid.SetRowSpan(syncStatusView, 3);
            syncStatusView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSyncing"));
            grid.Children.Add(syncStatusView);

            Content = grid;
        }

        private static object GetResource(string key)
        {
            // A missing key throws KeyNotFoundException naming it, so a misspelled resource fails
            // when the page is built instead of yielding null.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource LoadImage(string source)
        {
            // The extension's result is cast to string, then turned into an ImageSource through
            // Xamarin.Forms' implicit string conversion.
            return (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }
    }
}
