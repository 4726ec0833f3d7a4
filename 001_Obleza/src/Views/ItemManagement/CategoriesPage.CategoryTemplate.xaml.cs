/*
 * Builds the visual tree for one row of the categories list in code, as a XAML item template
 * would. A swipe view holds edit and delete actions and wraps a framed grid with a sync marker, a
 * coloured type bar, the category icon and name, inline edit and delete buttons, and a favourite
 * toggle. Row controls bind to the item's own properties, while commands are reached by walking up
 * to an ancestor view model's binding context. Three static helpers stand in for XAML markup:
 * ancestor bindings, image loading through ImageExtension, and light/dark bindings through
 * AppThemeBindingExtension, which is given a small IProvideValueTarget provider naming the target
 * property.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.ItemManagement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AndroidSwipeView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView;
using SwipeTransitionMode = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesPage : InitializableContentPage
    {
        /// <summary>
        /// Creates new, unshared controls on every call, so each row gets its own instances. The
        /// row's binding context is expected to expose IsDeleted, IsSynced, TransactionType,
        /// IsParentCategory, Image, Name and IsFavorite.
        /// </summary>
        private View LoadCategoryItemTemplate()
        {
            var swipeView = new SwipeView();
            // On Android, the Drag mode makes the swipe items slide in with the content instead of
            // being revealed underneath it.
            swipeView.SetValue(AndroidSwipeView.SwipeTransitionModeProperty, SwipeTransitionMode.Drag);
            // The theme binding switches between the light and dark page background resources when
            // the app theme changes.
            swipeView.SetBinding(VisualElement.BackgroundColorProperty,
                ThemeBinding(VisualElement.BackgroundColorProperty,
                    FindStaticResource("PageBackground_Light"),
                    FindStaticResource("PageBackground_Dark")));

            var swipeItems = new SwipeItems();

            var editItem = new SwipeItem();
            // The command comes from the nearest ancestor whose binding context is a
            // CategoriesViewModel, and the "." parameter passes the row's own item to it.
            editItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("EditCommand", typeof(CategoriesViewModel)));
            editItem.SetBinding(MenuItem.CommandParameterProperty, ".");
            // Empty text leaves the action as an icon on a coloured background.
            editItem.Text = "";
            editItem.BackgroundColor = (Color)FindStaticResource("EditColor");
            // Swipe actions use the light icon in both themes, unlike the inline buttons further
            // down, which switch icons by theme.
            editItem.IconImageSource = "edit_light.png";
            swipeItems.Add(editItem);

            var deleteItem = new SwipeItem();
            deleteItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("DeleteCommand", typeof(CategoriesViewModel)));
            deleteItem.Text = "";
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, ".");
            deleteItem.BackgroundColor = (Color)FindStaticResource("DeleteColor");
            deleteItem.IsDestructive = true;
            deleteItem.IconImageSource = "delete_light.png";
            swipeItems.Add(deleteItem);

            // RightItems are revealed by swiping the row from right to left.
            swipeView.RightItems = swipeItems;

            var outerGrid = new Grid { Padding = new Thickness(1) };

            var itemFrame = new Frame();
            itemFrame.Style = (Style)FindStaticResource("ListFrameStyle");
            itemFrame.Margin = new Thickness(8, 2);

            // The IsDeleted triggers choose between the disabled background and the normal list
            // background. If the value matches neither, neither setter applies and the frame keeps
            // the background from ListFrameStyle.
            var deletedTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsDeleted"), Value = "True" };
            deletedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = ThemeBinding(VisualElement.BackgroundColorProperty,
                    FindStaticResource("DisabledColor_Light"),
                    FindStaticResource("DisabledColor_Dark"))
            });
            itemFrame.Triggers.Add(deletedTrigger);

            var activeTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsDeleted"), Value = "False" };
            activeTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = ThemeBinding(VisualElement.BackgroundColorProperty,
                    FindStaticResource("ListFrameBackgroundColor_Light"),
                    FindStaticResource("ListFrameBackgroundColor_Dark"))
            });
            itemFrame.Triggers.Add(activeTrigger);

            // Column 0 is a fixed 12-unit sync strip, column 1 takes the remaining width for the
            // content, and column 2 sizes to the favourite button.
            var rowGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 12 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 0
            };

            var syncIndicator = new BoxView();
            Grid.SetColumn(syncIndicator, 0);
            syncIndicator.SetBinding(VisualElement.BackgroundColorProperty,
                ThemeBinding(VisualElement.BackgroundColorProperty,
                    FindStaticResource("SyncColor_Light"),
                    FindStaticResource("SyncColor_Dark")));
            // The strip stays hidden by default and appears only while the item's IsSynced matches
            // "False", so unsynced rows show a coloured edge.
            syncIndicator.IsVisible = false;
            var unsyncedTrigger = new DataTrigger(typeof(BoxView)) { Binding = new Binding("IsSynced"), Value = "False" };
            unsyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            syncIndicator.Triggers.Add(unsyncedTrigger);
            rowGrid.Children.Add(syncIndicator);

            var contentStack = new StackLayout();
            Grid.SetColumn(contentStack, 1);
            contentStack.Orientation = StackOrientation.Horizontal;
            contentStack.Margin = new Thickness(2);

            var typeIndicator = new BoxView();
            typeIndicator.CornerRadius = new CornerRadius(2);
            typeIndicator.WidthRequest = 10;
            typeIndicator.Margin = new Thickness(8, 0, 0, 0);
            // The bar's colour comes from the converter applied to TransactionType.
            typeIndicator.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("TransactionType", converter: (IValueConverter)FindStaticResource("TransactionTypeToColorConverter")));
            // Parent categories keep a 10-wide bar with an 8-unit left margin. Child categories
            // (IsParentCategory "False") get a 6-wide bar indented 32 units, which makes them read
            // as nested under their parent.
            var childCategoryTrigger = new DataTrigger(typeof(BoxView)) { Binding = new Binding("IsParentCategory"), Value = "False" };
            childCategoryTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 6d });
            childCategoryTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(32, 0, 0, 0) });
            typeIndicator.Triggers.Add(childCategoryTrigger);
            contentStack.Children.Add(typeIndicator);

            var categoryImage = new SvgCachedImage();
            categoryImage.SetBinding(CachedImage.SourceProperty, "Image");
            categoryImage.Margin = new Thickness(8);
            categoryImage.WidthRequest = 30;
            categoryImage.HeightRequest = 30;
            contentStack.Children.Add(categoryImage);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.VerticalOptions = LayoutOptions.Center;
            nameLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
            contentStack.Children.Add(nameLabel);

            var buttonStack = new StackLayout();
            // EndAndExpand pushes the inline buttons to the right end of the horizontal content
            // stack.
            buttonStack.HorizontalOptions = LayoutOptions.EndAndExpand;
            buttonStack.Orientation = StackOrientation.Horizontal;
            // The inline buttons are visible only while the ancestor CategoriesViewModel reports
            // IsWindows as true.
            buttonStack.SetBinding(VisualElement.IsVisibleProperty, AncestorBinding("IsWindows", typeof(CategoriesViewModel)));

            var editFrame = new Frame();
            editFrame.Style = (Style)FindStaticResource("ListFrameButtonStyle");
            var editTap = new TapGestureRecognizer();
            // These tap commands look for an ItemsViewModelBase ancestor, whereas the swipe items
            // look for a CategoriesViewModel.
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("EditCommand", typeof(ItemsViewModelBase)));
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            editFrame.GestureRecognizers.Add(editTap);
            var editImage = new SvgCachedImage();
            // Unlike the swipe items, the inline icons switch between light and dark image
            // resources with the theme.
            editImage.SetBinding(CachedImage.SourceProperty,
                ThemeBinding(CachedImage.SourceProperty,
                    LoadImage("Buttons.edit_light"),
                    LoadImage("Buttons.edit_dark")));
            editImage.Style = (Style)FindStaticResource("RoundButtonImageStyle");
            editFrame.Content = editImage;
            buttonStack.Children.Add(editFrame);

            var deleteFrame = new Frame();
            deleteFrame.Style = (Style)FindStaticResource("ListFrameButtonStyle");
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("DeleteCommand", typeof(ItemsViewModelBase)));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            deleteFrame.GestureRecognizers.Add(deleteTap);
            var deleteImage = new SvgCachedImage();
            deleteImage.SetBinding(CachedImage.SourceProperty,
                ThemeBinding(CachedImage.SourceProperty,
                    LoadImage("Buttons.delete_light"),
                    LoadImage("Buttons.delete_dark")));
            deleteImage.Style = (Style)FindStaticResource("RoundButtonImageStyle");
            deleteFrame.Content = deleteImage;
            buttonStack.Children.Add(deleteFrame);

            contentStack.Children.Add(buttonStack);
            rowGrid.Children.Add(contentStack);

            var favoriteFrame = new Frame();
            Grid.SetColumn(favoriteFrame, 2);
            favoriteFrame.Style = (Style)FindStaticResource("ListFrameButtonStyle");
            // Setting HasShadow here overrides whatever ListFrameButtonStyle sets for this one
            // frame.
            favoriteFrame.HasShadow = false;
            var favoriteTap = new TapGestureRecognizer();
            favoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("ToggleIsFavoriteCommand", typeof(CategoriesViewModel)));
            favoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            favoriteFrame.GestureRecognizers.Add(favoriteTap);

            var favoriteImage = new SvgCachedImage();
            // The image starts with the not-favourite icon so it has a source before any
            // IsFavorite trigger applies. The two triggers then swap between the filled and
            // inverse icons.
            favoriteImage.Source = (ImageSource)(string)LoadImage("Buttons.default_inverse");
            favoriteImage.Style = (Style)FindStaticResource("RoundButtonImageStyle");
            var favoriteTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new Binding("IsFavorite"), Value = "True" };
            favoriteTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = LoadImage("Buttons.default") });
            favoriteImage.Triggers.Add(favoriteTrigger);
            var notFavoriteTrigger = new DataTrigger(typeof(SvgCachedImage)) { Binding = new Binding("IsFavorite"), Value = "False" };
            notFavoriteTrigger.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = LoadImage("Buttons.default_inverse") });
            favoriteImage.Triggers.Add(notFavoriteTrigger);
            favoriteFrame.Content = favoriteImage;
            rowGrid.Children.Add(favoriteFrame);

            itemFrame.Content = rowGrid;
            outerGrid.Children.Add(itemFrame);
            swipeView.Content = outerGrid;
            return swipeView;
        }

        /// <summary>
        /// This is the code form of a RelativeSource binding in AncestorBindingContext mode. The
        /// source is the binding context of the first ancestor that matches ancestorType, which
        /// lets controls whose own context is the row item reach page-level commands and flags.
        /// </summary>
        private static Binding AncestorBinding(string path, Type ancestorType)
        {
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, ancestorType));
        }

        /// <summary>
        /// Runs ImageExtension as XAML would, but with a null service provider. The resulting
        /// object is passed unchanged to theme bindings and to trigger setters.
        /// </summary>
        private static object LoadImage(string source)
        {
            return ((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }

        /// <summary>
        /// ProvideValue is given a ThemeTargetProvider for the property that the binding will be
        /// set on, so the extension receives the target property it asks for through
        /// IProvideValueTarget. The BindingBase returned is used both with SetBinding and as a
        /// trigger setter value.
        /// </summary>
        private static BindingBase ThemeBinding(BindableProperty property, object light, object dark)
        {
            var extension = new AppThemeBindingExtension { Light = light, Dark = dark };
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new ThemeTargetProvider(property));
        }

        /// <summary>
        /// This minimal service provider answers only IProvideValueTarget requests and returns null
        /// for any other service type.
        /// </summary>
        private sealed class ThemeTargetProvider : IServiceProvider, IProvideValueTarget
        {
            public ThemeTargetProvider(BindableProperty property)
            {
                TargetProperty = property;
            }

            /// <summary>
            /// No target element exists yet when the binding is built, because it is attached to a
            /// control or setter only afterwards.
            /// </summary>
            public object TargetObject => null;

            public object TargetProperty { get; }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
