/*
 * Builds, entirely in code, the row shown for each category image in a list: a swipeable card with
 * a left strip that flags unsynced images, a middle area with the thumbnail, file size and usage,
 * and optional edit and delete buttons on the right. LoadDataTemplate assembles the tree, and the
 * static helpers below supply commands, images and resources. Item fields bind to the row's own
 * binding context. Commands reach up the visual tree to the page's view model and pass the row's
 * item as their parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obleza.Helpers;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Helpers;
using Obleza.ViewModels.Base;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.ItemManagement
{
    public partial class CategoryImagesPage : InitializableContentPage
    {
        private sealed partial class ImageItemTemplate
        {
            /// <summary>
            /// Returns a new view tree on each call, so rows share no elements. Bindings without an
            /// explicit source resolve against the item the list assigns as BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var swipeView = new SwipeView();
                // On Android, Drag makes the swipe items move in with the content instead of being
                // revealed beneath it.
                swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);
                swipeView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                    Resource("PageBackground_Light"),
                    Resource("PageBackground_Dark"));

                var editItem = new SwipeItem();
                // The command comes from the nearest ancestor whose BindingContext is a
                // CategoryImagesViewModel, so it resolves only once the row sits inside such a
                // page. The "." parameter hands the row's own item to the command.
                editItem.SetBinding(MenuItem.CommandProperty, new Binding("EditCommand", source: FindViewModel(typeof(CategoryImagesViewModel))));
                editItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                // Text is left empty so the swipe item shows only its icon and background colour.
                editItem.Text = "";
                editItem.BackgroundColor = (Color)Resource("EditColor");
                editItem.IconImageSource = "edit_light.png";

                var deleteItem = new SwipeItem();
                deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand", source: FindViewModel(typeof(CategoryImagesViewModel))));
                deleteItem.Text = "";
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                deleteItem.BackgroundColor = (Color)Resource("DeleteColor");
                deleteItem.IsDestructive = true;
                deleteItem.IconImageSource = "delete_light.png";

                // RightItems appear when the row is swiped from right to left, with edit placed
                // before delete.
                swipeView.RightItems = new SwipeItems { editItem, deleteItem };

                var panel = new Grid { Padding = new Thickness(4, 2) };
                var itemFrame = new Frame { Style = (Style)Resource("ListFrameStyle") };

                // The first column is a fixed 12-unit strip for the sync marker. The star column
                // takes all remaining width for the info, and the auto column is sized to fit the
                // buttons.
                var rowGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(12) },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var syncMarker = new BoxView();
                Grid.SetColumn(syncMarker, 0);
                syncMarker.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                    Resource("SyncColor_Light"),
                    Resource("SyncColor_Dark"));
                // The strip is hidden by default, and the trigger below shows it only while
                // IsSynced equals false. A true value, or a binding that yields no value, keeps it
                // hidden.
                syncMarker.IsVisible = false;
                var notSyncedTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("IsSynced"),
                    Value = false
                };
                notSyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                syncMarker.Triggers.Add(notSyncedTrigger);
                rowGrid.Children.Add(syncMarker);

                var infoStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(4)
                };
                Grid.SetColumn(infoStack, 1);

                var thumbnail = new FFImageLoading.Svg.Forms.SvgCachedImage();
                // The bound Image feeds an SVG-capable cached image, which is drawn at a fixed 64
                // by 64 size.
                thumbnail.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "Image");
                thumbnail.Margin = new Thickness(8);
                thumbnail.WidthRequest = 64;
                thumbnail.HeightRequest = 64;
                infoStack.Children.Add(thumbnail);

                var fileSizeLabel = new Label();
                fileSizeLabel.SetBinding(Label.TextProperty, "FileSize");
                fileSizeLabel.Style = (Style)Resource("InfoLabelStyle");
                infoStack.Children.Add(fileSizeLabel);

                var usedInItemsLabel = new Label();
                usedInItemsLabel.SetBinding(Label.TextProperty, "UsedInItems");
                usedInItemsLabel.Style = (Style)Resource("NormalLabelStyle");
                infoStack.Children.Add(usedInItemsLabel);

                rowGrid.Children.Add(infoStack);

                var buttonStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetColumn(buttonStack, 2);
                // These buttons show only while IsWindows on the nearest ItemsViewModelBase
                // ancestor is true. They bind the same EditCommand and DeleteCommand names as the
                // swipe items.
                buttonStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWindows", source: FindViewModel(typeof(ItemsViewModelBase))));
                buttonStack.Children.Add(CreateButton("EditCommand", "Buttons.edit_dark", "Buttons.edit_light"));
                buttonStack.Children.Add(CreateButton("DeleteCommand", "Buttons.delete_dark", "Buttons.delete_light"));
                rowGrid.Children.Add(buttonStack);

                itemFrame.Content = rowGrid;
                panel.Children.Add(itemFrame);
                swipeView.Content = panel;
                return swipeView;
            }

            /// <summary>
            /// Builds a round icon button as a tappable Frame. The tap runs commandPath on the
            /// nearest ItemsViewModelBase ancestor with the row item as parameter. The icon
            /// switches with the app theme, using lightImage in light mode and darkImage in dark
            /// mode.
            /// </summary>
            private static Frame CreateButton(string commandPath, string darkImage, string lightImage)
            {
                var button = new Frame { Style = (Style)Resource("ListFrameButtonStyle") };

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindViewModel(typeof(ItemsViewModelBase))));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                button.GestureRecognizers.Add(tap);

                var icon = new FFImageLoading.Svg.Forms.SvgCachedImage();
                icon.SetOnAppTheme<object>(FFImageLoading.Forms.CachedImage.SourceProperty,
                    ImageResource(lightImage),
                    ImageResource(darkImage));
                icon.Style = (Style)Resource("RoundButtonImageStyle");

                button.Content = icon;
                return button;
            }

            /// <summary>
            /// Creates a new relative source on each call that walks up the visual tree to the
            /// first ancestor whose BindingContext is of viewModelType.
            /// </summary>
            private static RelativeBindingSource FindViewModel(Type viewModelType)
            {
                return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, viewModelType);
            }

            private static object ImageResource(string source)
            {
                // Invokes the markup extension directly, with no service provider, and returns its
                // value as object, the type SetOnAppTheme<object> expects.
                return ((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
            }

            /// <summary>
            /// Every colour and style in the template passes through here. Callers cast the result,
            /// so a key that holds the wrong type fails at that cast.
            /// </summary>
            private static object Resource(string key)
            {
                // Throws KeyNotFoundException if the key is absent from the application resources,
                // merged dictionaries included.
                return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
            }
        }
    }
}
