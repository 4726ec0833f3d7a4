/*
 * Builds in code the item template for the overdue page: a two-row grid with a date label over a
 * thin gray rule. Its label style comes from a lookup that checks page resources first, then
 * application resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools {
    public partial class OverduePage : global::Obleza.Helpers.InitializableContentPage {
        
        /// <summary>
        /// Each call creates a fresh grid. Row 0 holds the label bound to Key, and row 1 holds a
        /// 2-unit-high gray BoxView that acts as a divider.
        /// </summary>
        private global::System.Object LoadDataTemplate () {
            global::Xamarin.Forms.Label __intd = new global::Xamarin.Forms.Label ();
            global::Xamarin.Forms.BoxView __intg = new global::Xamarin.Forms.BoxView ();
            global::Xamarin.Forms.Grid __intc = new global::Xamarin.Forms.Grid ();
            __intc.RowDefinitions = new global::Xamarin.Forms.RowDefinitionCollection () {new global::Xamarin.Forms.RowDefinition () { Height = global::Xamarin.Forms.GridLength.Auto, }, new global::Xamarin.Forms.RowDefinition () { Height = global::Xamarin.Forms.GridLength.Auto, }, };
            __intc.Padding = new global::Xamarin.Forms.Thickness (2, 2, 2, 2);
            __intc.Margin = new global::Xamarin.Forms.Thickness (2, 2, 2, 2);
            global::Xamarin.Forms.Grid.SetRow(__intd, 0);
            // The "{0:d}" format renders a date Key in the current culture's short date pattern,
            // dropping the time part.
            __intd.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Key", stringFormat: "{0:d}"));
            __intd.HeightRequest = 30;
            __intd.VerticalOptions = global::Xamarin.Forms.LayoutOptions.End;
            // If neither resource dictionary has this key, the lookup returns null and the label
            // gets no explicit style.
            __intd.Style = (global::Xamarin.Forms.Style)LookupStaticResource("NormalLabelStyle");
            __intd.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            __intc.Children.Add (__intd);
            global::Xamarin.Forms.Grid.SetRow(__intg, 1);
            __intg.HeightRequest = 2;
            __intg.BackgroundColor = global::Xamarin.Forms.Color.Gray;
            __intc.Children.Add (__intg);
            return __intc;
        }

        /// <summary>
        /// Page resources shadow application resources with the same key. Null is returned only
        /// when neither dictionary holds the key.
        /// </summary>
        private global::System.Object LookupStaticResource (string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // The null-conditional covers the case where no Application instance is current.
            if (global::Xamarin.Forms.Application.Current?.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
