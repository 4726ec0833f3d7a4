/*
 * Builds in code a group header for the categories page: a grid with a label showing the group
 * key's name above a thin bar colored by the key's transaction type. Styles and converters are
 * looked up by key, first in the page's resources and then in the application's.
 */
namespace Obleza.Views.ItemManagement {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class CategoriesPage : Obleza.Helpers.InitializableContentPage {
        
        /// <summary>
        /// Returns a fresh grid on each call, and its bindings resolve against the group's Key.
        /// </summary>
        private object LoadDataTemplate() {
            Label label = new Label();
            BoxView boxView = new BoxView();
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Padding = new Thickness(2);
            grid.Margin = new Thickness(4);
            Grid.SetRow(label, 0);
            label.SetBinding(Label.TextProperty, "Key.Name");
            label.Margin = new Thickness(4);
            label.HeightRequest = 30.0;
            label.VerticalTextAlignment = TextAlignment.End;
            label.Style = (Style)FindStaticResource("NormalLabelStyle");
            grid.Children.Add(label);
            Grid.SetRow(boxView, 1);
            boxView.HeightRequest = 2.0;
            // The bar's color comes from converting Key.TransactionType, so the converter must be
            // registered under this key or FindStaticResource throws.
            boxView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Key.TransactionType", converter: (IValueConverter)FindStaticResource("TransactionTypeToColorConverter")));
            grid.Children.Add(boxView);
            return grid;
        }

        private object FindStaticResource(string key) {
            // When both the page and the application hold the same key, the page's value wins.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key fails while the header is being built instead of yielding null.
            throw new XamlParseException($"StaticResource not found for key {key}");
        }
    }
}
