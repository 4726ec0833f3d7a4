/*
 * Builds the row template for the movements list in code. Each row is a swipe view. Its edit and
 * delete swipe items and its inline image buttons bind their commands to an ancestor view model,
 * and pass the row's own binding context as the command parameter. The inline buttons are shown
 * only when that ancestor's IsWindows value is true. Styles, colors and images come from
 * GetStaticResource, which checks the page's resources before the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.Tabs;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AndroidSwipeView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView;
using AndroidSwipeTransitionMode = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode;

namespace Obleza.Views.Tabs
{
    public partial class MovementsPage : Obleza.Helpers.InitializableContentPage {
        private object LoadDataTemplate()
        {
            var swipeView = new SwipeView();
            // Drag mode on Android makes the swipe items slide in with the content instead of
            // being revealed beneath it.
            swipeView.SetValue(AndroidSwipeView.SwipeTransitionModeProperty, AndroidSwipeTransitionMode.Drag);
            swipeView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                GetStaticResource("PageBackground_Light"),
                GetStaticResource("PageBackground_Dark"));

            var editItem = new SwipeItem
            {
                Text = "",
                BackgroundColor = (Color)GetStaticResource("EditColor"),
                IconImageSource = "edit_light.png"
            };
            // FindAncestorBindingContext walks up to the first ancestor whose binding context is a
            // MovementsViewModel. The command therefore comes from the page's view model, while
            // the row's own context stays the list item.
            editItem.SetBinding(MenuItem.CommandProperty, new Binding("EditCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MovementsViewModel))));
            // The "." path passes the row's item itself, so the command knows which transaction to
            // edit.
            editItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            var deleteItem = new SwipeItem
            {
                Text = "",
                BackgroundColor = (Color)GetStaticResource("DeleteColor"),
                IsDestructive = true,
                IconImageSource = "delete_light.png"
            };
            deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MovementsViewModel))));
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            // Right items appear when the row is swiped toward the left, edit first and then
            // delete.
            swipeView.RightItems = new SwipeItems { editItem, deleteItem };

            var transactionView = new TransactionItemView();
            // Column 0 has star width and takes the remaining space, so the item view shrinks to
            // leave room for the auto-sized buttons in column 1.
            Grid.SetColumn(transactionView, 0);

            var buttons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(4)
            };
            Grid.SetColumn(buttons, 1);
            // These buttons duplicate the swipe actions as visible controls and follow the
            // ancestor's IsWindows flag.
            buttons.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWindows",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MovementsViewModel))));
            buttons.Children.Add(CreateItemButton("EditCommand", "Buttons.edit_dark", "Buttons.edit_light"));
            buttons.Children.Add(CreateItemButton("DeleteCommand", "Buttons.delete_dark", "Buttons.delete_light"));

            var itemGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            itemGrid.Children.Add(transactionView);
            itemGrid.Children.Add(buttons);

            var frame = new Frame
            {
                Style = (Style)GetStaticResource("ListFrameStyle"),
                Content = itemGrid
            };

            var outerGrid = new Grid
            {
                Margin = new Thickness(8, 2)
            };
            outerGrid.Children.Add(frame);

            swipeView.Content = outerGrid;
            return swipeView;
        }

        private View CreateItemButton(string commandPath, string darkImage, string lightImage)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ItemsViewModelBase))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var image = new SvgCachedImage();
            // SetOnAppTheme takes the light value first, so lightImage is used under the light
            // theme and darkImage under the dark one.
            image.SetOnAppTheme<object>(CachedImage.SourceProperty, ProvideImage(lightImage), ProvideImage(darkImage));
            image.Style = (Style)GetStaticResource("RoundButtonImageStyle");

            var button = new Frame
            {
                Style = (Style)GetStaticResource("ListFrameButtonStyle"),
                Content = image
            };
            button.GestureRecognizers.Add(tap);
            return button;
        }

        private static object ProvideImage(string source)
        {
            // Going through the image markup extension turns the string into an image source, the
            // same way a XAML attribute would, without a service provider.
            return ((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }

        private object GetStaticResource(string key)
        {
            // Page resources win over application resources. Resources can be null when the page
            // defines none.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // This is reached only when both lookups failed, so the indexer throws for a missing
            // key rather than returning null.
            return Application.Current.Resources[key];
        }
    }
}
