/*
 * Builds a date header template: a two-row grid with a date label on top and a thin gray divider
 * below. The label's style comes from FindStyle, which checks the page's own resources before the
 * application's. A nested helper class pairs recurring items with a true flag.
 */
namespace Obleza.Views.Detail {
    using Obleza.ViewModels.DataDisplay;
    using Syncfusion.SfChart.XForms;
    using System;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    public partial class AccountDetailPage : Obleza.Helpers.InitializableContentPage {
        
        private sealed partial class RecurringItemSelectors {
            /// <summary>
            /// Wraps the item in a tuple whose flag is always true. The item is passed through
            /// unchanged, null included.
            /// </summary>
            private static System.ValueTuple<Obleza.ViewModels.DataDisplay.RecurringItemViewModel, bool> ToSelectedPair(Obleza.ViewModels.DataDisplay.RecurringItemViewModel item) {
                return new System.ValueTuple<Obleza.ViewModels.DataDisplay.RecurringItemViewModel, bool>(item, true);
            }
            
            /// <summary>
            /// Produces the same pair as ToSelectedPair.
            /// </summary>
            private static System.ValueTuple<Obleza.ViewModels.DataDisplay.RecurringItemViewModel, bool> ToSelectedPairCopy(Obleza.ViewModels.DataDisplay.RecurringItemViewModel item) {
                return new System.ValueTuple<Obleza.ViewModels.DataDisplay.RecurringItemViewModel, bool>(item, true);
            }
        }
        
        private Xamarin.Forms.DataTemplate CreateDateHeaderTemplate() {
            // The factory lambda runs once for each view the template creates. Each header
            // therefore gets its own grid, label and divider, and FindStyle runs again each time.
            return new Xamarin.Forms.DataTemplate(() => {
                Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
                grid.RowDefinitions = new Xamarin.Forms.RowDefinitionCollection {
                    new Xamarin.Forms.RowDefinition { Height = Xamarin.Forms.GridLength.Auto },
                    new Xamarin.Forms.RowDefinition { Height = Xamarin.Forms.GridLength.Auto }
                };
                grid.Padding = new Xamarin.Forms.Thickness(2);
                grid.Margin = new Xamarin.Forms.Thickness(2);
                
                Xamarin.Forms.Label label = new Xamarin.Forms.Label();
                Xamarin.Forms.Grid.SetRow(label, 0);
                // Binds to the Key property of the item's binding context. The "d" format shows a
                // DateTime key as a short date without its time part.
                label.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("Key", stringFormat: "{0:d}"));
                label.HeightRequest = 30;
                // End alignment in both layout and text keeps the text at the bottom of its
                // 30-unit height, right above the divider row.
                label.VerticalOptions = Xamarin.Forms.LayoutOptions.End;
                label.Style = FindStyle("NormalLabelStyle");
                label.VerticalTextAlignment = Xamarin.Forms.TextAlignment.End;
                grid.Children.Add(label);
                
                Xamarin.Forms.BoxView divider = new Xamarin.Forms.BoxView();
                Xamarin.Forms.Grid.SetRow(divider, 1);
                // Row 1 is Auto-sized, so this height request makes the divider a 2-unit line.
                divider.HeightRequest = 2;
                divider.BackgroundColor = Xamarin.Forms.Color.Gray;
                grid.Children.Add(divider);
                return grid;
            });
        }
        
        private Xamarin.Forms.Style FindStyle(string key) {
            // Page resources take precedence over application resources. A null Resources
            // dictionary skips straight to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value)) {
                return (Xamarin.Forms.Style)value;
            }
            // Only reached when the page has no such key; the lookup in Application.Current.Resources
            // throws KeyNotFoundException if the app lacks it too, and the cast throws if the
            // value is not a Style.
            return (Xamarin.Forms.Style)(Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key));
        }
    }
}
