/*
 * Builds the row template for the account detail transaction list: each row is a swipe view around
 * a transaction item view, with edit and delete actions on its right edge. Both actions call
 * commands on the nearest ancestor AccountDetailViewModel and pass the row's own item. Colors come
 * from a lookup that tries the page's resources before the application's.
 */
using Obleza.ViewModels.Detail;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.Detail {
    public partial class AccountDetailPage : global::Obleza.Helpers.InitializableContentPage {
        private DataTemplate CreateTransactionItemTemplate() {
            return new DataTemplate(() => {
                var swipeView = new SwipeView();
                // On Android, Drag mode makes the swipe items slide in with the content instead of
                // being revealed beneath it.
                swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);

                object darkBackground = FindTemplateResource("PageBackground_Dark");
                object lightBackground = FindTemplateResource("PageBackground_Light");
                // SetOnAppTheme takes the light value first, then the dark one.
                swipeView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, lightBackground, darkBackground);

                var editItem = new SwipeItem {
                    Text = "",
                    BackgroundColor = (Color)FindTemplateResource("EditColor"),
                    IconImageSource = "edit_dark.png"
                };
                // The row's binding context is the transaction item, so the command is found on
                // the first ancestor whose context is an AccountDetailViewModel.
                editItem.SetBinding(MenuItem.CommandProperty, new Binding("EditCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountDetailViewModel))));
                // The "." path passes the whole bound item as the parameter.
                editItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var deleteItem = new SwipeItem {
                    Text = "",
                    BackgroundColor = (Color)FindTemplateResource("DeleteColor"),
                    IsDestructive = true,
                    IconImageSource = "delete_dark.png"
                };
                deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountDetailViewModel))));
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                swipeView.RightItems = new SwipeItems { editItem, deleteItem };
                swipeView.Content = new DetailTransactionItemView();
                return swipeView;
            });
        }

        /// <summary>
        /// Page resources take priority. If neither the page nor the application has the key, a
        /// KeyNotFoundException naming the key is thrown while a row is being built.
        /// </summary>
        private object FindTemplateResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
