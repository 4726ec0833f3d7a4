/*
 * Builds in code the list row for one account image: a swipeable card that shows the image, its
 * file size and where it is used, with edit and delete actions. CreateImageItemView puts the row
 * together and calls CreateRoundButton twice for in-row buttons. Both methods take styles and
 * colours from GetResource. Item values bind to the row's own binding context, while commands and
 * the IsWindows flag come from an ancestor binding context of the given view-model type, with the
 * row item passed as the command parameter.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemManagement;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.ItemManagement {
    public partial class AccountImagesPage : InitializableContentPage {

        /// <summary>
        /// Returns the outermost element, a SwipeView. It wraps a padding grid, a frame and a
        /// three-column row grid.
        /// </summary>
        private View CreateImageItemView() {
            var swipeView = new SwipeView();
            // Drag mode makes the Android swipe items slide in with the content instead of being
            // uncovered beneath it.
            swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);
            // The row background is set for each app theme, so a missing key for either theme
            // throws while the row is being built.
            swipeView.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)GetResource("PageBackground_Light"),
                (Color)GetResource("PageBackground_Dark"));

            var editItem = new SwipeItem {
                Text = "",
                BackgroundColor = (Color)GetResource("EditColor"),
                IconImageSource = "edit_light.png"
            };
            // FindAncestorBindingContext walks up to the first binding context of type
            // AccountImagesViewModel, because the row's own context is the image item.
            editItem.SetBinding(MenuItem.CommandProperty, new Binding("EditCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountImagesViewModel))));
            // The binding path "." passes the whole row item, so the command receives the image it
            // should act on.
            editItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var deleteItem = new SwipeItem {
                Text = "",
                BackgroundColor = (Color)GetResource("DeleteColor"),
                IsDestructive = true,
                IconImageSource = "delete_light.png"
            };
            // This uses the same ancestor lookup as the edit action. IsDestructive above marks
            // this as the delete action for the platform.
            deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountImagesViewModel))));
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var swipeItems = new SwipeItems();
            swipeItems.Add(editItem);
            swipeItems.Add(deleteItem);
            // RightItems appear when the row is swiped from right to left.
            swipeView.RightItems = swipeItems;

            var outerGrid = new Grid { Padding = new Thickness(4, 2) };

            var frame = new Frame { Style = (Style)GetResource("ListFrameStyle") };

            var rowGrid = new Grid();
            // Column 0 is a fixed 12-unit strip for the sync marker. Column 1 takes all remaining
            // width and column 2 is sized to the buttons. On a 300-unit row with 80-unit buttons,
            // the info column gets 208.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 12 });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The marker starts hidden. The trigger below shows it only while IsSynced equals
            // false, so a null IsSynced also leaves it hidden.
            var syncMarker = new BoxView { IsVisible = false };
            Grid.SetColumn(syncMarker, 0);
            syncMarker.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)GetResource("SyncColor_Light"),
                (Color)GetResource("SyncColor_Dark"));
            var notSyncedTrigger = new DataTrigger(typeof(BoxView)) {
                Binding = new Binding("IsSynced"),
                Value = false
            };
            notSyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            syncMarker.Triggers.Add(notSyncedTrigger);
            rowGrid.Children.Add(syncMarker);

            var infoStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(4)
            };
            Grid.SetColumn(infoStack, 1);

            // The thumbnail is fixed at 64 by 64 with an 8-unit margin, so the image source does
            // not change the row height.
            var image = new SvgCachedImage {
                Margin = new Thickness(8),
                WidthRequest = 64,
                HeightRequest = 64
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
            infoStack.Children.Add(image);

            var fileSizeLabel = new Label { Style = (Style)GetResource("InfoLabelStyle") };
            fileSizeLabel.SetBinding(Label.TextProperty, new Binding("FileSize"));
            infoStack.Children.Add(fileSizeLabel);

            var usedInLabel = new Label { Style = (Style)GetResource("NormalLabelStyle") };
            usedInLabel.SetBinding(Label.TextProperty, new Binding("UsedInItems"));
            infoStack.Children.Add(usedInLabel);

            rowGrid.Children.Add(infoStack);

            var buttonStack = new StackLayout {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(buttonStack, 2);
            // The in-row buttons show only while the ancestor view model's IsWindows is true.
            // Otherwise the swipe items give access to the same two commands.
            buttonStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWindows",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountImagesViewModel))));

            buttonStack.Children.Add(CreateRoundButton("EditCommand", "Buttons.edit_dark", "Buttons.edit_light"));
            buttonStack.Children.Add(CreateRoundButton("DeleteCommand", "Buttons.delete_dark", "Buttons.delete_light"));

            rowGrid.Children.Add(buttonStack);

            // The nesting is swipe view, padding grid, frame, row grid. Thickness(4, 2) puts 4
            // units left and right and 2 above and below each card.
            frame.Content = rowGrid;
            outerGrid.Children.Add(frame);
            swipeView.Content = outerGrid;
            return swipeView;
        }

        /// <summary>
        /// Returns a tappable frame that holds a themed icon. commandPath names a command on an
        /// ItemsViewModelBase ancestor, and a tap passes the row item just as the swipe items do.
        /// </summary>
        private Frame CreateRoundButton(string commandPath, string darkImage, string lightImage) {
            var buttonFrame = new Frame { Style = (Style)GetResource("ListFrameButtonStyle") };

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ItemsViewModelBase))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            buttonFrame.GestureRecognizers.Add(tap);

            var buttonImage = new SvgCachedImage();
            // The markup extension is called directly with a null service provider to turn each
            // image name into the object assigned as the source.
            object dark = ((IMarkupExtension)new ImageExtension { Source = darkImage }).ProvideValue(null);
            object light = ((IMarkupExtension)new ImageExtension { Source = lightImage }).ProvideValue(null);
            // SetOnAppTheme takes the light value first, then the dark one. The light theme gets the
            // dark icon, which keeps it in contrast with the background.
            buttonImage.SetOnAppTheme<object>(CachedImage.SourceProperty, light, dark);
            buttonImage.Style = (Style)GetResource("RoundButtonImageStyle");

            buttonFrame.Content = buttonImage;
            return buttonFrame;
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application-wide
        /// dictionary and its merged dictionaries. A key absent from both throws, so every key
        /// used here must exist in one of them.
        /// </summary>
        private object GetResource(string key) {
            // A page with no resource dictionary skips straight to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value)) {
                return value;
            }
            // The out variable from the failed page lookup is reused. The exception message is the
            // missing key.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
