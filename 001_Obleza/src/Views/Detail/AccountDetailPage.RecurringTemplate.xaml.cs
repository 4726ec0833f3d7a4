/*
 * Builds the row template for the account page's recurring items: each row is a swipe view around
 * a DetailRecurringItemView, with pay and exclude actions on the right. Both actions call commands
 * on the nearest ancestor whose binding context is an AccountDetailViewModel, passing the row's
 * item. Colors come from FindResource, which checks page resources before application resources.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Detail;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.Detail
{
    public partial class AccountDetailPage : InitializableContentPage
    {
        private DataTemplate CreateRecurringItemTemplate()
        {
            // The factory runs per realized row, so each row gets its own swipe view and swipe
            // items.
            return new DataTemplate(() =>
            {
                var swipeView = new SwipeView();
                // Android-only setting: in Drag mode the swipe items slide in with the content.
                swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);
                swipeView.SetAppThemeColor(
                    VisualElement.BackgroundColorProperty,
                    (Color)FindResource("PageBackground_Light"),
                    (Color)FindResource("PageBackground_Dark"));

                var rightItems = new SwipeItems();

                var payItem = new SwipeItem
                {
                    Text = "",
                    BackgroundColor = (Color)FindResource("PayColor"),
                    IconImageSource = ImageSource.FromFile("pay.png")
                };
                // The row's binding context is the item, so a relative source is needed to reach
                // the view model's command.
                payItem.SetBinding(MenuItem.CommandProperty, new Binding("PayCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountDetailViewModel))));
                // "." binds the whole row item as the command parameter.
                payItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                rightItems.Add(payItem);

                var excludeItem = new SwipeItem
                {
                    Text = "",
                    BackgroundColor = (Color)FindResource("DeleteColor"),
                    IsDestructive = true,
                    IconImageSource = ImageSource.FromFile("delete_light.png")
                };
                excludeItem.SetBinding(MenuItem.CommandProperty, new Binding("ExcludeCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountDetailViewModel))));
                excludeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                rightItems.Add(excludeItem);

                swipeView.RightItems = rightItems;
                swipeView.Content = new DetailRecurringItemView();
                return swipeView;
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key missing from both dictionaries throws here, inside the template factory, and
            // the callers' Color casts throw if the resource isn't a Color.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
