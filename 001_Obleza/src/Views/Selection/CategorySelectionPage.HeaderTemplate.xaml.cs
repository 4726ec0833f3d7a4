/*
 * Builds the header view for a category group: a two-row grid with a name label above a
 * 2-unit-high bar whose colour comes from the group key's transaction type. Named resources (the
 * label style and the colour converter) are looked up first in the elements or application held in
 * parentValues, in array order, and then in the current application's resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.Selection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Selection {
    public partial class CategorySelectionPage : InitializableContentPage {
        private sealed partial class CategoryGroupHeaderTemplate {
            /// <summary>
            /// Searched front to back by FindResource, so earlier entries take precedence; it may
            /// be null.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a new grid; the bindings resolve against the binding context, which
            /// must expose a Key with Name and TransactionType.
            /// </summary>
            internal object LoadDataTemplate() {
                Grid grid = new Grid { RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } }, Padding = new Thickness( 2d ), Margin = new Thickness( 4d ) };
                Label label = new Label { Margin = new Thickness( 4d ) };
                Grid.SetRow( label, 0 );
                label.SetBinding( Label.TextProperty, new Binding { Path = "Key.Name" } );
                label.HeightRequest = 30d;
                label.VerticalTextAlignment = TextAlignment.End;
                // Both resource lookups run while the view is built, so a missing key throws
                // KeyNotFoundException before any grid is returned.
                label.Style = ( Style )FindResource( "NormalLabelStyle" );
                grid.Children.Add( label );
                BoxView boxView = new BoxView { HeightRequest = 2d };
                Grid.SetRow( boxView, 1 );
                Binding binding = new Binding {
                    Path = "Key.TransactionType",
                    Converter = ( IValueConverter )FindResource( "TransactionTypeToColorConverter" )
                };
                boxView.SetBinding( VisualElement.BackgroundColorProperty, binding );
                grid.Children.Add( boxView );
                return grid;
            }

            /// <summary>
            /// Returns the first match; if "NormalLabelStyle" is defined both on a page in
            /// parentValues and in Application.Current, the page's copy is used.
            /// </summary>
            private object FindResource( string key ) {
                if ( parentValues != null ) {
                    foreach ( object parent in parentValues ) {
                        // An entry that is neither a VisualElement nor an Application yields null
                        // and is skipped.
                        ResourceDictionary resources = ( parent as VisualElement )?.Resources ?? ( parent as Application )?.Resources;
                        if ( resources != null && resources.TryGetValue( key, out object value ) ) {
                            return value;
                        }
                    }
                }
                // Reached when parentValues is null or none of its entries holds the key.
                if ( Application.Current != null && Application.Current.Resources.TryGetValue( key, out object appValue ) ) {
                    return appValue;
                }
                throw new KeyNotFoundException( $"StaticResource not found for key {key}" );
            }
        }

        private sealed partial class ay {
            internal object[] parentValues;
            internal CategorySelectionPage root;

            public ay() {
            }
        }
    }
}
