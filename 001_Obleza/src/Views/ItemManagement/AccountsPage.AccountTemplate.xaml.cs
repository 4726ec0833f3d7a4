/*
 * Builds, entirely in code, the visual tree for one row of the accounts list and returns it as a
 * SwipeView. Swipe items and, when IsWindows is true, inline buttons send the row's own item to
 * the edit and delete commands found on an ancestor binding context. A narrow colored bar marks
 * unsynced accounts, and a tappable image toggles and shows the default flag. Colors and styles
 * come from FindResource, which searches parentValues first and application resources last, so
 * parentValues must be set before LoadDataTemplate runs for element-level resources to be found.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.ItemManagement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement {

    public partial class AccountsPage : Obleza.Helpers.InitializableContentPage {

        private sealed partial class AccountItemTemplate {

            /// <summary>
            /// Elements whose Resources are searched in array order before the application
            /// dictionary; null means only application resources are used.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Creates a new, unshared tree on each call; the row's bindings resolve against
            /// whatever BindingContext the list gives the returned SwipeView.
            /// </summary>
            internal object LoadDataTemplate() {
                var swipeView = new Xamarin.Forms.SwipeView();
                // On Android, swipe items are dragged out with the content instead of being
                // revealed underneath it.
                swipeView.SetValue(
                    Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView.SwipeTransitionModeProperty,
                    Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode.Drag);
                swipeView.SetOnAppTheme(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindResource("PageBackground_Light"),
                    (Color)FindResource("PageBackground_Dark"));

                var editSwipeItem = new SwipeItem();
                // Resolves EditCommand on the nearest ancestor whose binding context is an
                // AccountsViewModel, while the parameter binding "." passes the row's own item, so
                // the command receives the account being swiped.
                editSwipeItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("EditCommand", typeof(AccountsViewModel)));
                editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                editSwipeItem.Text = "";
                editSwipeItem.BackgroundColor = (Color)FindResource("EditColor");
                editSwipeItem.IconImageSource = "edit_light.png";

                var deleteSwipeItem = new SwipeItem();
                deleteSwipeItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("DeleteCommand", typeof(AccountsViewModel)));
                deleteSwipeItem.Text = "";
                deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteSwipeItem.BackgroundColor = (Color)FindResource("DeleteColor");
                // Marks the delete swipe item as destructive.
                deleteSwipeItem.IsDestructive = true;
                deleteSwipeItem.IconImageSource = "delete_light.png";

                // Edit comes before delete because items are added to the right-side collection in
                // this order.
                var rightItems = new SwipeItems();
                rightItems.Add(editSwipeItem);
                rightItems.Add(deleteSwipeItem);
                swipeView.RightItems = rightItems;

                var outerGrid = new Grid { Padding = new Thickness(4, 2) };

                var frameLayoutFrame = new Frame();
                frameLayoutFrame.Style = (Style)FindResource("ListFrameStyle");
                frameLayoutFrame.Margin = new Thickness(0);

                var rowGrid = new Grid();
                // Column 0 is a fixed 12 units for the sync bar, column 1 takes the remaining
                // width for image, name and buttons, and column 2 is sized to the default toggle.
                rowGrid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("12,*,Auto");
                rowGrid.ColumnSpacing = 0;

                var isSyncedIndicator = new BoxView();
                Grid.SetColumn(isSyncedIndicator, 0);
                isSyncedIndicator.SetOnAppTheme(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindResource("SyncColor_Light"),
                    (Color)FindResource("SyncColor_Dark"));
                // Hidden by default; only the trigger below makes it visible, so the bar shows
                // only while IsSynced matches "False".
                isSyncedIndicator.IsVisible = false;
                var notSyncedTrigger = new DataTrigger(typeof(BoxView)) {
                    Binding = new Binding("IsSynced"),
                    Value = "False"
                };
                notSyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                isSyncedIndicator.Triggers.Add(notSyncedTrigger);
                rowGrid.Children.Add(isSyncedIndicator);

                var contentStack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0),
                    Padding = new Thickness(4)
                };
                Grid.SetColumn(contentStack, 1);

                var accountImage = new SvgCachedImage();
                accountImage.SetBinding(CachedImage.SourceProperty, "Image");
                accountImage.Margin = new Thickness(2);
                accountImage.WidthRequest = 40;
                accountImage.HeightRequest = 40;
                contentStack.Children.Add(accountImage);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.Style = (Style)FindResource("NormalLabelStyle");
                contentStack.Children.Add(nameLabel);

                var buttonStack = new StackLayout {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // The inline edit and delete buttons are shown only when the page view model's
                // IsWindows is true; otherwise only the swipe items offer these actions.
                buttonStack.SetBinding(VisualElement.IsVisibleProperty, AncestorBinding("IsWindows", typeof(AccountsViewModel)));

                var editFrame = new Frame();
                editFrame.Style = (Style)FindResource("ListFrameButtonStyle");
                var editTap = new TapGestureRecognizer();
                // These taps look up an ItemsViewModelBase ancestor, whereas the swipe items above
                // look up AccountsViewModel.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("EditCommand", typeof(ItemsViewModelBase)));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editFrame.GestureRecognizers.Add(editTap);
                var editImage = new SvgCachedImage();
                editImage.SetOnAppTheme(
                    CachedImage.SourceProperty,
                    ProvideImage("Buttons.edit_light"),
                    ProvideImage("Buttons.edit_dark"));
                editImage.Style = (Style)FindResource("RoundButtonImageStyle");
                editFrame.Content = editImage;
                buttonStack.Children.Add(editFrame);

                var deleteFrame = new Frame();
                deleteFrame.Style = (Style)FindResource("ListFrameButtonStyle");
                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("DeleteCommand", typeof(ItemsViewModelBase)));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteFrame.GestureRecognizers.Add(deleteTap);
                var deleteImage = new SvgCachedImage();
                deleteImage.SetOnAppTheme(
                    CachedImage.SourceProperty,
                    ProvideImage("Buttons.delete_light"),
                    ProvideImage("Buttons.delete_dark"));
                deleteImage.Style = (Style)FindResource("RoundButtonImageStyle");
                deleteFrame.Content = deleteImage;
                buttonStack.Children.Add(deleteFrame);

                contentStack.Children.Add(buttonStack);
                rowGrid.Children.Add(contentStack);

                // Sits in column 2, outside the content stack, so it stays visible whether or not
                // the inline buttons are shown.
                var isDefaultFrame = new Frame();
                Grid.SetColumn(isDefaultFrame, 2);
                isDefaultFrame.Style = (Style)FindResource("ListFrameButtonStyle");
                isDefaultFrame.HasShadow = false;
                var isDefaultTap = new TapGestureRecognizer();
                isDefaultTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("ToggleIsDefaultCommand", typeof(AccountsViewModel)));
                isDefaultTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                isDefaultFrame.GestureRecognizers.Add(isDefaultTap);

                var isDefaultImage = new SvgCachedImage();
                // The inverse image is the starting source; the triggers below replace it once
                // IsDefault is bound.
                isDefaultImage.Source = ProvideImage("Buttons.default_inverse");
                isDefaultImage.Style = (Style)FindResource("RoundButtonImageStyle");

                // While IsDefault matches "True", the image switches to the filled default icon.
                var isDefaultTrigger = new DataTrigger(typeof(SvgCachedImage)) {
                    Binding = new Binding("IsDefault"),
                    Value = "True"
                };
                isDefaultTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("Buttons.default") });
                isDefaultImage.Triggers.Add(isDefaultTrigger);

                // Restores the inverse icon when IsDefault goes back to "False"; without this
                // trigger the source would only be restored when the true trigger is removed.
                var isNotDefaultTrigger = new DataTrigger(typeof(SvgCachedImage)) {
                    Binding = new Binding("IsDefault"),
                    Value = "False"
                };
                isNotDefaultTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ProvideImage("Buttons.default_inverse") });
                isDefaultImage.Triggers.Add(isNotDefaultTrigger);

                isDefaultFrame.Content = isDefaultImage;
                rowGrid.Children.Add(isDefaultFrame);

                frameLayoutFrame.Content = rowGrid;
                outerGrid.Children.Add(frameLayoutFrame);
                swipeView.Content = outerGrid;

                return swipeView;
            }

            /// <summary>
            /// FindAncestorBindingContext walks up the visual tree to the first element whose
            /// BindingContext is of ancestorType and evaluates path against that context; for
            /// example, "DeleteCommand" with AccountsViewModel binds to the page view model's
            /// command rather than a property of the row item.
            /// </summary>
            private static Binding AncestorBinding(string path, System.Type ancestorType) {
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, ancestorType));
            }

            /// <summary>
            /// The markup extension is called directly with a null service provider, its result is
            /// cast to string, and ImageSource's implicit conversion from string produces the
            /// returned source.
            /// </summary>
            private static ImageSource ProvideImage(string source) {
                var extension = new ImageExtension();
                extension.Source = source;
                return (ImageSource)(string)((IMarkupExtension)extension).ProvideValue(null);
            }

            /// <summary>
            /// The first matching key wins: an element in parentValues overrides the application
            /// dictionary, and earlier elements override later ones.
            /// </summary>
            private object FindResource(string key) {
                // Entries that are not VisualElements, or that have no Resources, are skipped
                // rather than ending the search.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }
                // Reached only when no parent element holds the key; Application.Current is
                // checked because it can be null.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                // A missing key yields null, which the (Color) casts in LoadDataTemplate cannot
                // unbox, so every color key used there must resolve; the (Style) casts simply pass
                // null through.
                return null;
            }
        }
    }
}
