using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class BudgetsPage : InitializableContentPage
    {
        private void InitializeComponent()
        {
            Title = GetTranslation("BudgetsString");
            this.SetAppThemeColor(BackgroundColorProperty, (Color)GetResource("PageBackground_Light"), (Color)GetResource("PageBackground_Dark"));
            Shell.SetNavBarIsVisible(this, true);
            Shell.SetTabBarIsVisible(this, false);
            BindingContext = new BudgetsViewModel();

            Grid grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            grid.SetBinding(View.MarginProperty, "GridMargin");

            AccountSelectorView accountSelector = new AccountSelectorView();
            accountSelector.SetBinding(BindingContextProperty, "AccountSelector");
            grid.Children.Add(accountSelector);

            CollectionView itemsView = new CollectionView
            {
                Margin = new Thickness(8),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                SelectionMode = SelectionMode.None
            };
            Grid.SetRow(itemsView, 1);
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, "Items");

            StackLayout header = new StackLayout { Orientation = StackOrientation.Vertical };

            Frame legendFrame = new Frame
            {
                Style = (Style)GetResource("LegendFrameStyle"),
                Margin = new Thickness(8, 8, 8, 0),
                Padding = new Thickness(2)
            };
            DataTrigger legendTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsItemsEmpty"),
                Value = "True"
            };
            legendTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            legendFrame.Triggers.Add(legendTrigger);

            StackLayout legendContent = new StackLayout { Orientation = StackOrientation.Vertical };
            FlexLayout legendItems = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.Start,
                AlignContent = FlexAlignContent.Start
            };

            StackLayout syncLegend = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0)
            };
            syncLegend.SetBinding(IsVisibleProperty, "IsAnySyncPending");

            BoxView syncColorBox = new BoxView
            {
                CornerRadius = new CornerRadius(2),
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(16, 2, 2, 2)
            };
            syncColorBox.SetAppThemeColor(BackgroundColorProperty, (Color)GetResource("SyncColor_Light"), (Color)GetResource("SyncColor_Dark"));
            syncLegend.Children.Add(syncColorBox);

            Label syncLabel = new Label
            {
                Text = GetTranslation("SyncPendingString"),
                Style = (Style)GetResource("LegendLabelStyle")
            };
            syncLegend.Children.Add(syncLabel);

            legendItems.Children.Add(syncLegend);
            legendContent.Children.Add(legendItems);
            legendFrame.Content = legendContent;
            header.Children.Add(legendFrame);

            Label swipeHint = new Label
            {
                Text = GetTranslation("SwipeLeftForActionsString"),
                Style = (Style)GetResource("SmallInfoLabelStyle"),
                IsVisible = false
            };
            MultiTrigger swipeHintTrigger = new MultiTrigger(typeof(Label));
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsWindows"), Value = "False" });
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsItemsEmpty"), Value = "False" });
            swipeHintTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            swipeHint.Triggers.Add(swipeHintTrigger);
            header.Children.Add(swipeHint);

            itemsView.Header = header;
            itemsView.Footer = new Grid { HeightRequest = 58 };
            itemsView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            grid.Children.Add(itemsView);

            StackLayout emptyView = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emptyView, 1);
            emptyView.SetBinding(IsVisibleProperty, "IsItemsEmpty");
            TapGestureRecognizer emptyViewTap = new TapGestureRecognizer();
            emptyViewTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");
            emptyView.GestureRecognizers.Add(emptyViewTap);
            emptyView.Children.Add(new SvgCachedImage
            {
                Source = GetImage("Items.budget"),
                Style = (Style)GetResource("EmptyListImageStyle")
            });
            emptyView.Children.Add(new Label
            {
                Text = GetTranslation("EmptyBudgetsString"),
                Style = (Style)GetResource("InfoLabelStyle")
            });
            grid.Children.Add(emptyView);

            Frame addButton = new Frame { Style = (Style)GetResource("AddItemFrameButtonStyle") };
            Grid.SetRow(addButton, 1);
            TapGestureRecognizer addButtonTap = new TapGestureRecognizer();
            addButtonTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");
            addButton.GestureRecognizers.Add(addButtonTap);
            addButton.Content = new SvgCachedImage
            {
                Source = GetImage("Buttons.add"),
                Style = (Style)GetResource("RoundButtonImageStyle")
            };
            grid.Children.Add(addButton);

            StackLayout accountNotSetView = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            Grid.SetRow(accountNotSetView, 0);
            Grid.SetRowSpan(accountNotSetView, 2);
            DataTrigger accountNotSetTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsAccountSet"),
                Value = "false"
            };
            accountNotSetTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            accountNotSetView.Triggers.Add(accountNotSetTrigger);
            accountNotSetView.Children.Add(new SvgCachedImage
            {
                Source = GetImage("Items.account"),
                Style = (Style)GetResource("EmptyListImageStyle")
            });
            accountNotSetView.Children.Add(new Label
            {
                Text = GetTranslation("AccountNotSetMessageString"),
                Style = (Style)GetResource("InfoLabelStyle")
            });
            grid.Children.Add(accountNotSetView);

            BudgetSampleView budgetSample = new BudgetSampleView { IsVisible = false };
            Grid.SetRow(budgetSample, 0);
            Grid.SetRowSpan(budgetSample, 2);
            DataTrigger budgetSampleTrigger = new DataTrigger(typeof(BudgetSampleView))
            {
                Binding = new Binding("IsBudgetsPackPurchased"),
                Value = "False"
            };
            budgetSampleTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            budgetSample.Triggers.Add(budgetSampleTrigger);
            grid.Children.Add(budgetSample);

            BusyView busyView = new BusyView();
            Grid.SetRow(busyView, 0);
            Grid.SetRowSpan(busyView, 2);
            busyView.SetBinding(IsVisibleProperty, "IsBusy");
            grid.Children.Add(busyView);

            SyncStatusView syncStatusView = new SyncStatusView { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(syncStatusView, 0);
            Grid.SetRowSpan(syncStatusView, 2);
            syncStatusView.SetBinding(IsVisibleProperty, "IsSyncing");
            grid.Children.Add(syncStatusView);

            Content = grid;
        }

        private static string GetTranslation(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object GetResource(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object value);
            return value;
        }

        private static ImageSource GetImage(string source)
        {
            return (ImageSource)new ImageSourceConverter().ConvertFromInvariantString((string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null));
        }
    }
}
