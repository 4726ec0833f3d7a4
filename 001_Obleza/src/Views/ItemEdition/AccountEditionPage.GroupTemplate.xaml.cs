/*
 * Builds in code the view for one group of a grouped list on the account edit page. A label shows
 * the group key's Name, a thin separator takes its colour from the key's TransactionType through a
 * converter resource, and a stack repeats an item template over the group's Items. Resources come
 * from the page first, then from the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obleza.ViewModels.ItemEdition;
using Syncfusion.SfDataGrid.XForms;
using Obleza.Helpers;

namespace Obleza.Views.ItemEdition
{
#pragma warning disable CS0108 // メンバーは継承されたメンバーを非表示にします。new キーワードがありません
    public partial class AccountEditionPage : InitializableContentPage
#pragma warning restore CS0108 // メンバーは継承されたメンバーを非表示にします。new キーワードがありません
    {
        private object LoadGroupTemplate()
        {
            var groupLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(2d),
                Margin = new Thickness(4d)
            };

            var nameLabel = new Label
            {
                Margin = new Thickness(4d),
                HeightRequest = 30d,
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(nameLabel, 0);
            // Bindings here and below resolve against the group object set as the layout's
            // BindingContext, so "Key.Name" reads the Name of its Key.
            nameLabel.SetBinding(Label.TextProperty, "Key.Name");
            nameLabel.Style = (Style)FindResource("NormalLabelStyle");
            groupLayout.Children.Add(nameLabel);

            var separator = new BoxView
            {
                HeightRequest = 2d
            };
            Grid.SetRow(separator, 1);
            // If FindResource returns null because there is no current Application, the cast
            // yields null and the binding applies no converter.
            separator.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("Key.TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));
            groupLayout.Children.Add(separator);

            var itemsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            // Each object in the group's Items becomes one child built from the item template.
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
            // Each group gets its own DataTemplate, so every entry is built by
            // CreateCategoryItemTemplate.
            BindableLayout.SetItemTemplate(itemsLayout, CreateCategoryItemTemplate());
            groupLayout.Children.Add(itemsLayout);

            return groupLayout;
        }

        private object FindResource(string key)
        {
            // The page dictionary is checked first, so a page resource hides an application
            // resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Returns null when there is no current Application. If the key is missing there too,
            // the lookup throws instead of returning null.
            return Application.Current == null ? null : Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
