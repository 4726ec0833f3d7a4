/*
 * Builds the category picker rows of the account edition page. InitializeComponent loads the
 * page's XAML and looks up the named category layout. CreateCategoryItemTemplate returns a
 * DataTemplate whose rows bind to each item's ToggleSelectedCommand, IsSelected, Image, Name and
 * IsParentCategory properties, so bound items must expose them. Row styles come from FindStyle,
 * which checks the page's resources before the application's.
 */
namespace Obleza.Views.ItemEdition {
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Obleza;
    using Obleza.Views;
    using Obleza.ViewModels;
    using Obleza.Contracts;
    using Obleza.Contracts.Enums;
    using FFImageLoading.Forms;
    using FFImageLoading.Svg.Forms;
    using Obleza.Helpers;
    using Obleza.CustomControls;
    using Obleza.Resources;
    
    
    [XamlFilePathAttribute("Views\\ItemEdition\\AccountEditionPage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AccountEditionPage : InitializableContentPage {
        
        private CustomControls.CustomCollectionsLayout cclCategorySelector;

        /// <summary>
        /// LoadFromXaml must run before FindByName, because the named layout exists only once the
        /// XAML tree is built; called the other way round, the field would stay null.
        /// </summary>
        private void InitializeComponent() {
            this.LoadFromXaml(typeof(AccountEditionPage));
            this.cclCategorySelector = this.FindByName<CustomControls.CustomCollectionsLayout>("cclCategorySelector");
        }

        private DataTemplate CreateCategoryItemTemplate() {
            // The factory runs once per displayed item, so each row gets its own controls and
            // triggers, and FindStyle is called again for every row.
            return new DataTemplate(() => {
                var itemLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(2),
                };

                // Tapping anywhere on the row, not only on the switch, invokes the item's
                // ToggleSelectedCommand.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleSelectedCommand");
                itemLayout.GestureRecognizers.Add(tapGesture);

                var selectedSwitch = new Switch();
                // The two-way binding lets flipping the switch write IsSelected back to the item.
                selectedSwitch.SetBinding(Switch.IsToggledProperty, "IsSelected", BindingMode.TwoWay);
                selectedSwitch.Style = this.FindStyle("SwitchStyle");
                itemLayout.Children.Add(selectedSwitch);

                var contentLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                };
                // Child categories, where IsParentCategory matches False, get a 32-unit left
                // margin so they appear nested; parent rows keep the default margin.
                var childIndentTrigger = new DataTrigger(typeof(StackLayout)) {
                    Binding = new Binding("IsParentCategory"),
                    Value = "False",
                };
                childIndentTrigger.Setters.Add(new Setter {
                    Property = View.MarginProperty,
                    Value = new Thickness(32, 0, 0, 0),
                });
                contentLayout.Triggers.Add(childIndentTrigger);

                var categoryImage = new SvgCachedImage {
                    Margin = new Thickness(8),
                    WidthRequest = 30,
                    HeightRequest = 30,
                };
                categoryImage.SetBinding(CachedImage.SourceProperty, "Image");
                contentLayout.Children.Add(categoryImage);

                var nameLabel = new Label {
                    VerticalOptions = LayoutOptions.Center,
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.Style = this.FindStyle("NormalLabelStyle");
                // Parent category names are shown bold, pairing with the child indent above.
                var parentBoldTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("IsParentCategory"),
                    Value = "True",
                };
                parentBoldTrigger.Setters.Add(new Setter {
                    Property = Label.FontAttributesProperty,
                    Value = FontAttributes.Bold,
                });
                nameLabel.Triggers.Add(parentBoldTrigger);
                contentLayout.Children.Add(nameLabel);

                itemLayout.Children.Add(contentLayout);
                return itemLayout;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary holds the key, which leaves the control unstyled; a
        /// found value that is not a Style makes the cast throw.
        /// </summary>
        private Style FindStyle(string key) {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value)) {
                return (Style)value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return (Style)value;
            }
            return null;
        }
    }
}
