/*
 * Builds the account images page in code: a three-row grid holding a sync-pending legend, a swipe
 * hint and the image list, overlaid by an empty-state placeholder, add button, purchase sample,
 * busy and sync views. Triggers and bindings on the view model's flags decide which of these are
 * visible.
 */
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace Obleza.Views.ItemManagement
{
    public partial class AccountImagesPage : InitializableContentPage
    {
        /// <summary>
        /// Later children in rootGrid draw above earlier ones in shared rows, so the busy and sync
        /// views are added last.
        /// </summary>
        private void InitializeComponent()
        {
            Title = TranslateText("AccountImagesString");
            Shell.SetTabBarIsVisible(this, false);
            this.SetAppThemeColor(VisualElement.BackgroundColorProperty, FindAppResource<Color>("PageBackground_Light"), FindAppResource<Color>("PageBackground_Dark"));
            Shell.SetNavBarIsVisible(this, true);
            BindingContext = new AccountImagesViewModel();

            var rootGrid = new Grid();
            rootGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };
            rootGrid.SetBinding(View.MarginProperty, "GridMargin");

            // Legend shown while a synchronisation is pending
            var legendFrame = new Frame
            {
                Style = FindAppResource<Style>("LegendFrameStyle"),
                Margin = new Thickness(8, 8, 8, 0),
                Padding = new Thickness(2),
                IsVisible = false
            };
            Grid.SetRow(legendFrame, 0);
            var syncPendingTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsAnySyncPending"),
                Value = "True"
            };
            syncPendingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            legendFrame.Triggers.Add(syncPendingTrigger);

            var legendStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var legendFlex = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                AlignItems = FlexAlignItems.Start,
                JustifyContent = FlexJustify.Start,
                AlignContent = FlexAlignContent.Start
            };
            var syncPendingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0)
            };
            syncPendingStack.SetBinding(VisualElement.IsVisibleProperty, "IsAnySyncPending");

            var syncColorBox = new BoxView
            {
                CornerRadius = new CornerRadius(2),
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(16, 2, 2, 2)
            };
            syncColorBox.SetAppThemeColor(VisualElement.BackgroundColorProperty, FindAppResource<Color>("SyncColor_Light"), FindAppResource<Color>("SyncColor_Dark"));
            syncPendingStack.Children.Add(syncColorBox);

            var syncPendingLabel = new Label
            {
                Text = TranslateText("SyncPendingString"),
                Style = FindAppResource<Style>("LegendLabelStyle")
            };
            syncPendingStack.Children.Add(syncPendingLabel);
            legendFlex.Children.Add(syncPendingStack);
            legendStack.Children.Add(legendFlex);
            legendFrame.Content = legendStack;
            rootGrid.Children.Add(legendFrame);

            // Hint about swipe actions
            var swipeHintLabel = new Label
            {
                Text = TranslateText("SwipeLeftForActionsString"),
                Style = FindAppResource<Style>("SmallInfoLabelStyle"),
                IsVisible = false
            };
            Grid.SetRow(swipeHintLabel, 1);
            var swipeHintTrigger = new MultiTrigger(typeof(Label));
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsWindows"), Value = "False" });
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsItemsEmpty"), Value = "False" });
            swipeHintTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            swipeHintLabel.Triggers.Add(swipeHintTrigger);
            rootGrid.Children.Add(swipeHintLabel);

            // Image list
            var itemsView = new CollectionView
            {
                Margin = new Thickness(4, 8),
                BackgroundColor = Color.Transparent,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems
            };
            Grid.SetRow(itemsView, 2);
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, "Items");
            itemsView.SelectionMode = SelectionMode.None;
            var emptyItemsTrigger = new DataTrigger(typeof(CollectionView))
            {
                Binding = new Binding("IsItemsEmpty"),
                Value = "True"
            };
            emptyItemsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            itemsView.Triggers.Add(emptyItemsTrigger);

            var headerGrid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(2)
            };
            headerGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };
            headerGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(50) },
                new ColumnDefinition { Width = GridLength.Star }
            };
            var headerLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(headerLabel, 0);
            Grid.SetColumn(headerLabel, 1);
            headerLabel.Text = TranslateText("ItemsUsingImageString");
            headerLabel.Style = FindAppResource<Style>("SmallLabelStyle");
            headerGrid.Children.Add(headerLabel);

            var headerSeparator = new BoxView();
            Grid.SetRow(headerSeparator, 1);
            Grid.SetColumn(headerSeparator, 1);
            headerSeparator.Style = FindAppResource<Style>("TitleSeparatorStyle");
            headerGrid.Children.Add(headerSeparator);
            itemsView.Header = headerGrid;

            itemsView.Footer = new Grid { HeightRequest = 58 };

            itemsView.ItemTemplate = new DataTemplate(CreateImageItemView);
            rootGrid.Children.Add(itemsView);

            // Placeholder shown when there are no images
            var emptyStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(emptyStack, 1);
            Grid.SetRowSpan(emptyStack, 2);
            emptyStack.SetBinding(VisualElement.IsVisibleProperty, "IsItemsEmpty");
            var emptyTap = new TapGestureRecognizer();
            emptyTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");
            emptyStack.GestureRecognizers.Add(emptyTap);

            var emptyImage = new SvgCachedImage
            {
                Source = ProvideImage("Items.accountimage"),
                Style = FindAppResource<Style>("EmptyListImageStyle")
            };
            emptyStack.Children.Add(emptyImage);

            var emptyLabel = new Label
            {
                Text = TranslateText("EmptyImagesString"),
                Style = FindAppResource<Style>("InfoLabelStyle")
            };
            emptyStack.Children.Add(emptyLabel);
            rootGrid.Children.Add(emptyStack);

            // Add button
            var addFrame = new Frame();
            Grid.SetRow(addFrame, 2);
            addFrame.Style = FindAppResource<Style>("AddItemFrameButtonStyle");
            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddItemCommand");
            addFrame.GestureRecognizers.Add(addTap);
            var addImage = new SvgCachedImage
            {
                Source = ProvideImage("Buttons.add"),
                Style = FindAppResource<Style>("RoundButtonImageStyle")
            };
            addFrame.Content = addImage;
            rootGrid.Children.Add(addFrame);

            // Sample view shown until the custom images pack is purchased
            var imagesSampleView = new ImagesSampleView { IsVisible = false };
            Grid.SetRow(imagesSampleView, 0);
            Grid.SetRowSpan(imagesSampleView, 3);
            var notPurchasedTrigger = new DataTrigger(typeof(ImagesSampleView))
            {
                Binding = new Binding("IsCustomImagesPackPurchased"),
                Value = "False"
            };
            notPurchasedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            imagesSampleView.Triggers.Add(notPurchasedTrigger);
            rootGrid.Children.Add(imagesSampleView);

            var busyView = new BusyView();
            Grid.SetRow(busyView, 0);
            Grid.SetRowSpan(busyView, 3);
            busyView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(busyView);

            var syncStatusView = new SyncStatusView { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(syncStatusView, 0);
            Grid.SetRowSpan(syncStatusView, 3);
            syncStatusView.SetBinding(VisualElement.IsVisibleProperty, "IsSyncing");
            rootGrid.Children.Add(syncStatusView);

            Content = rootGrid;
        }

        private static string TranslateText(string key)
        {
            // The extension is evaluated outside XAML, so it gets a null service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource ProvideImage(string source)
        {
            // The extension's string result goes through the implicit string-to-ImageSource
            // conversion.
            return (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }

        private static T FindAppResource<T>(string key)
        {
            // The lookup reaches the merged dictionaries; a missing key throws
            // KeyNotFoundException, and a resource of another type throws InvalidCastException.
            return Application.Current.Resources.TryGetValue(key, out var value) ? (T)value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
