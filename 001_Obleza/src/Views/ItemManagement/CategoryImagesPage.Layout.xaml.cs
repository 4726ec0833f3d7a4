/*
 * Builds the category images page in code: a three-row grid holding a sync legend, a swipe hint
 * and the item list, plus overlays whose visibility follows view-model bindings.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;

namespace Obleza.Views.ItemManagement
{
     [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryImagesPage : InitializableContentPage
    {
        /// <summary>
        /// Children added later draw above earlier ones, so the sample, busy and sync overlays
        /// cover the list.
        /// </summary>
        private void InitializeComponent()
        {
            Title = Translate("CategoryImagesString");
            Shell.SetTabBarIsVisible(this, false);
            Shell.SetNavBarIsVisible(this, true);
            this.SetAppThemeColor(BackgroundColorProperty,
                Resource<Color>("PageBackground_Light"),
                Resource<Color>("PageBackground_Dark"));
            BindingContext = new CategoryImagesViewModel();

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            rootGrid.SetBinding(View.MarginProperty, "GridMargin");

            // Legend shown while synchronisation is pending
            var syncBox = new BoxView
            {
                CornerRadius = 2,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(16, 2, 2, 2)
            };
            syncBox.SetAppThemeColor(BackgroundColorProperty,
                Resource<Color>("SyncColor_Light"),
                Resource<Color>("SyncColor_Dark"));

            var syncLabel = new Label
            {
                Text = Translate("SyncPendingString"),
                Style = Resource<Style>("LegendLabelStyle")
            };

            var syncLegend = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Children = { syncBox, syncLabel }
            };
            syncLegend.SetBinding(IsVisibleProperty, "IsAnySyncPending");

            var legendFlex = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.Start,
                AlignContent = FlexAlignContent.Start,
                Children = { syncLegend }
            };

            var legendFrame = new Frame
            {
                Style = Resource<Style>("LegendFrameStyle"),
                Margin = new Thickness(8, 8, 8, 0),
                Padding = new Thickness(2),
                IsVisible = false,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { legendFlex }
                }
            };
            var legendTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsAnySyncPending"),
                Value = true
            };
            legendTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            legendFrame.Triggers.Add(legendTrigger);
            Grid.SetRow(legendFrame, 0);
            rootGrid.Children.Add(legendFrame);

            // Swipe hint
            var swipeLabel = new Label
            {
                Text = Translate("SwipeLeftForActionsString"),
                Style = Resource<Style>("SmallInfoLabelStyle"),
                IsVisible = false
            };
            var swipeTrigger = new MultiTrigger(typeof(Label));
            swipeTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsWindows"), Value = false });
            swipeTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsItemsEmpty"), Value = false });
            swipeTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            swipeLabel.Triggers.Add(swipeTrigger);
            Grid.SetRow(swipeLabel, 1);
            rootGrid.Children.Add(swipeLabel);

            // Items list
            var headerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate("ItemsUsingImageString"),
                Style = Resource<Style>("SmallLabelStyle")
            };
            Grid.SetRow(headerLabel, 0);
            Grid.SetColumn(headerLabel, 1);

            var headerSeparator = new BoxView
            {
                Style = Resource<Style>("TitleSeparatorStyle")
            };
            Grid.SetRow(headerSeparator, 1);
            Grid.SetColumn(headerSeparator, 1);

            var headerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(0),
                Margin = new Thickness(2)
            };
            headerGrid.Children.Add(headerLabel);
            headerGrid.Children.Add(headerSeparator);

            var itemsView = new CollectionView
            {
                Margin = new Thickness(4, 8),
                BackgroundColor = Color.Transparent,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                SelectionMode = SelectionMode.None,
                Header = headerGrid,
                Footer = new Grid { HeightRequest = 58 },
                ItemTemplate = new DataTemplate(() => new ImageItemTemplate().LoadDataTemplate())
            };
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, "Items");
            var itemsTrigger = new DataTrigger(typeof(CollectionView))
            {
                Binding = new Binding("IsItemsEmpty"),
                Value = true
            };
            itemsTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            itemsView.Triggers.Add(itemsTrigger);
            Grid.SetRow(itemsView, 2);
            rootGrid.Children.Add(itemsView);

            // Empty list prompt
            var emptyTap = new TapGestureRecognizer();
            emptyTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");

            var emptyPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new SvgCachedImage
                    {
                        Source = Image("Items.categoryimage"),
                        Style = Resource<Style>("EmptyListImageStyle")
                    },
                    new Label
                    {
                        Text = Translate("EmptyImagesString"),
                        Style = Resource<Style>("InfoLabelStyle")
                    }
                }
            };
            emptyPanel.SetBinding(IsVisibleProperty, "IsItemsEmpty");
            emptyPanel.GestureRecognizers.Add(emptyTap);
            Grid.SetRow(emptyPanel, 1);
            Grid.SetRowSpan(emptyPanel, 2);
            rootGrid.Children.Add(emptyPanel);

            // Add button
            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");

            var addFrame = new Frame
            {
                Style = Resource<Style>("AddItemFrameButtonStyle"),
                Content = new SvgCachedImage
                {
                    Source = Image("Buttons.add"),
                    Style = Resource<Style>("RoundButtonImageStyle")
                }
            };
            addFrame.GestureRecognizers.Add(addTap);
            Grid.SetRow(addFrame, 2);
            rootGrid.Children.Add(addFrame);

            // Sample overlay until the custom images pack is bought
            var samplesView = new ImagesSampleView { IsVisible = false };
            var samplesTrigger = new DataTrigger(typeof(ImagesSampleView))
            {
                Binding = new Binding("IsCustomImagesPackPurchased"),
                Value = false
            };
            samplesTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            samplesView.Triggers.Add(samplesTrigger);
            Grid.SetRow(samplesView, 0);
            Grid.SetRowSpan(samplesView, 3);
            rootGrid.Children.Add(samplesView);

            var busyView = new BusyView();
            busyView.SetBinding(IsVisibleProperty, "IsBusy");
            Grid.SetRow(busyView, 0);
            Grid.SetRowSpan(busyView, 3);
            rootGrid.Children.Add(busyView);

            var syncStatusView = new SyncStatusView { VerticalOptions = LayoutOptions.Start };
            syncStatusView.SetBinding(IsVisibleProperty, "IsSyncing");
            Grid.SetRow(syncStatusView, 0);
            Grid.SetRowSpan(syncStatusView, 3);
            rootGrid.Children.Add(syncStatusView);

            Content = rootGrid;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource Image(string source)
        {
            // The extension's string result goes through Xamarin's implicit string-to-ImageSource
            // conversion.
            return (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }

        private static T Resource<T>(string key)
        {
            // A missing application, missing key or wrong type all yield default, such as a null
            // Style.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T typed)
                return typed;
            return default(T);
        }
    }
}
