/*
 * Builds the visual tree for one account row in a balances list: a padded frame around a
 * four-column grid with status bars, an SVG icon, the account name and a stack of current,
 * forecast and, for credit cards, available balances. Every displayed value is bound to the row's
 * binding context, so one template serves whichever item the list assigns. Styles, converters and
 * font sizes are fetched by key through FindResource, which searches parentValues first, then
 * application resources, and throws if the key is absent. Tapping the frame hands the row item to
 * the ItemTappedCommand of the nearest ancestor whose binding context is a BalancesViewModel.
 */
namespace Obleza.Views.Tabs {
    
    
    public partial class BalancesPage : global::Obleza.Helpers.InitializableContentPage {
        
        private sealed partial class AccountItemTemplate {
            
            /// <summary>
            /// Assembles the row from the inside out and returns the outer grid; any missing
            /// resource key throws here, while the row is being built, not later at display time.
            /// </summary>
            internal object LoadDataTemplate() {
                // The outer padding of 4 horizontal and 2 vertical sits outside the frame, so it
                // spaces neighbouring rows apart rather than padding the card's content.
                global::Xamarin.Forms.Grid root = new global::Xamarin.Forms.Grid {
                    Padding = new global::Xamarin.Forms.Thickness(4, 2)
                };
                
                global::Xamarin.Forms.Frame frame = new global::Xamarin.Forms.Frame {
                    Style = (global::Xamarin.Forms.Style)FindResource("ListFrameStyle")
                };
                
                global::Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
                // The command is taken from an ancestor, not the row item:
                // FindAncestorBindingContext walks up the visual tree to the first element whose
                // BindingContext is a BalancesViewModel, so it resolves only once the row sits
                // under such a context.
                tapGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("ItemTappedCommand", source: new global::Xamarin.Forms.RelativeBindingSource(global::Xamarin.Forms.RelativeBindingSourceMode.FindAncestorBindingContext, typeof(global::Obleza.ViewModels.Tabs.BalancesViewModel))));
                // Path "." passes the whole row item as the command parameter, so the command
                // receives the account object itself rather than one of its properties.
                tapGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
                frame.GestureRecognizers.Add(tapGestureRecognizer);
                
                // Columns 0, 1 and 3 size to their content and column 2 takes what is left, so a
                // long account name is what gets squeezed while bars, icon and amounts keep their
                // width.
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid {
                    ColumnSpacing = 0,
                    ColumnDefinitions = {
                        new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto },
                        new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto },
                        new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star },
                        new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto }
                    }
                };
                
                global::Xamarin.Forms.StackLayout indicators = new global::Xamarin.Forms.StackLayout {
                    Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                    Spacing = 0
                };
                global::Xamarin.Forms.Grid.SetColumn(indicators, 0);
                // Bars are added in a fixed order, sync then shortfall then overdue; each is
                // visible only while its boolean path is true, so a row with none set shows no
                // bars at all.
                indicators.Children.Add(CreateIndicator("SyncColor_Light", "SyncColor_Dark", "IsBalanceNotSynced"));
                indicators.Children.Add(CreateIndicator("ShortfallColor_Light", "ShortfallColor_Dark", "IsAnyNotEnough"));
                indicators.Children.Add(CreateIndicator("OverdueColor_Light", "OverdueColor_Dark", "IsAnyOverdue"));
                grid.Children.Add(indicators);
                
                // Fixed 48 by 48 with 8 units of margin on each side, so the Auto column 1 comes
                // out 64 wide.
                global::FFImageLoading.Svg.Forms.SvgCachedImage svgCachedImage = new global::FFImageLoading.Svg.Forms.SvgCachedImage {
                    WidthRequest = 48,
                    HeightRequest = 48,
                    Margin = new global::Xamarin.Forms.Thickness(8, 0)
                };
                global::Xamarin.Forms.Grid.SetColumn(svgCachedImage, 1);
                svgCachedImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("Image"));
                grid.Children.Add(svgCachedImage);
                
                global::Xamarin.Forms.Label nameLabel = new global::Xamarin.Forms.Label {
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    Style = (global::Xamarin.Forms.Style)FindResource("NormalLabelStyle")
                };
                global::Xamarin.Forms.Grid.SetColumn(nameLabel, 2);
                nameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Name"));
                grid.Children.Add(nameLabel);
                
                // Stacks the amounts top to bottom: current balance, forecast balance, then the
                // credit-card-only available row.
                global::Xamarin.Forms.StackLayout balances = new global::Xamarin.Forms.StackLayout {
                    Spacing = 0,
                    Orientation = global::Xamarin.Forms.StackOrientation.Vertical,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
                };
                global::Xamarin.Forms.Grid.SetColumn(balances, 3);
                
                global::Xamarin.Forms.Label currentBalanceLabel = new global::Xamarin.Forms.Label {
                    Margin = new global::Xamarin.Forms.Thickness(4, 2),
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                    Style = (global::Xamarin.Forms.Style)FindResource("AmountLabelStyle")
                };
                // Text and colour bind the same CurrentBalance path through different converters:
                // one formats the amount, the other picks its colour.
                currentBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CurrentBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("CurrencyConverter")));
                currentBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("CurrentBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("BalanceToColorConverter")));
                balances.Children.Add(currentBalanceLabel);
                
                // SmallFontSize is stored as OnPlatform<double>; the cast to double uses its
                // conversion to the current platform's value, making the forecast line smaller
                // than the current balance.
                global::Xamarin.Forms.Label forecastBalanceLabel = new global::Xamarin.Forms.Label {
                    Margin = new global::Xamarin.Forms.Thickness(4, 2),
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
                    Style = (global::Xamarin.Forms.Style)FindResource("AmountLabelStyle"),
                    FontSize = (double)(global::Xamarin.Forms.OnPlatform<double>)FindResource("SmallFontSize")
                };
                forecastBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("ForecastBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("CurrencyConverter")));
                // Forecast colour uses its own converter, so its colour rule can differ from the
                // one applied to the current and available balances.
                forecastBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("ForecastBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("ForecastBalanceToColorConverter")));
                balances.Children.Add(forecastBalanceLabel);
                
                // Hidden by default; only the trigger below can show it.
                global::Xamarin.Forms.StackLayout availableBalance = new global::Xamarin.Forms.StackLayout {
                    Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                    IsVisible = false,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End
                };
                // While AccountType equals CreditCard the setter makes the stack visible; when the
                // value no longer matches, the trigger undoes its setter and the stack falls back
                // to hidden.
                global::Xamarin.Forms.DataTrigger creditCardTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.StackLayout)) {
                    Binding = new global::Xamarin.Forms.Binding("AccountType"),
                    Value = global::Obleza.Contracts.Enums.AccountType.CreditCard,
                    Setters = {
                        new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty, Value = true }
                    }
                };
                availableBalance.Triggers.Add(creditCardTrigger);
                
                global::Xamarin.Forms.Label availableCaptionLabel = new global::Xamarin.Forms.Label {
                    // The caption is resolved once while the template is built, via ProvideValue
                    // with a null service provider, and assigned as a plain string rather than a
                    // binding.
                    Text = (string)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Obleza.Helpers.TranslateExtension { Text = "AvailableString" }).ProvideValue(null),
                    Margin = new global::Xamarin.Forms.Thickness(4, 2),
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                    Style = (global::Xamarin.Forms.Style)FindResource("InfoLabelStyle"),
                    FontSize = (double)(global::Xamarin.Forms.OnPlatform<double>)FindResource("SmallFontSize")
                };
                availableBalance.Children.Add(availableCaptionLabel);
                
                global::Xamarin.Forms.Label availableBalanceLabel = new global::Xamarin.Forms.Label {
                    Margin = new global::Xamarin.Forms.Thickness(4, 2),
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                    Style = (global::Xamarin.Forms.Style)FindResource("AmountLabelStyle"),
                    FontSize = (double)(global::Xamarin.Forms.OnPlatform<double>)FindResource("SmallFontSize")
                };
                availableBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("AvailableBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("CurrencyConverter")));
                // Available balance reuses BalanceToColorConverter, the same colour rule as the
                // current balance.
                availableBalanceLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("AvailableBalance", converter: (global::Xamarin.Forms.IValueConverter)FindResource("BalanceToColorConverter")));
                availableBalance.Children.Add(availableBalanceLabel);
                
                balances.Children.Add(availableBalance);
                grid.Children.Add(balances);
                
                // Nesting is root grid, then frame, then content grid; the tap recognizer sits on
                // the frame, so taps on the padding outside it are not caught.
                frame.Content = grid;
                root.Children.Add(frame);
                return root;
            }
            
            /// <summary>
            /// Builds one status bar: a 10-wide BoxView whose colour follows the app theme and
            /// whose visibility is bound to visibilityPath on the row item.
            /// </summary>
            private global::Xamarin.Forms.BoxView CreateIndicator(string lightColorKey, string darkColorKey, string visibilityPath) {
                global::Xamarin.Forms.BoxView indicator = new global::Xamarin.Forms.BoxView();
                // Both colour keys are looked up immediately, so a missing dark-theme key throws
                // even while the light theme is active.
                global::Xamarin.Forms.BindableObjectExtensions.SetOnAppTheme<object>(indicator, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, FindResource(lightColorKey), FindResource(darkColorKey));
                indicator.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(visibilityPath));
                // Only the width is set; the bar's height is left to the horizontal stack it is
                // placed in.
                indicator.WidthRequest = 10;
                indicator.Margin = new global::Xamarin.Forms.Thickness(0);
                return indicator;
            }
            
            /// <summary>
            /// Lookup order: each entry of parentValues in sequence, taking the first VisualElement
            /// whose Resources hold the key, then the application's resources.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    // Entries that are not VisualElements are skipped, and the first match wins,
                    // so a key defined closer in parentValues shadows the same key defined further
                    // along or at application level.
                    if (parent is global::Xamarin.Forms.VisualElement element && element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                // Application resources are consulted only when an Application instance exists;
                // with none, an unmatched key goes straight to the exception below.
                if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object applicationValue))
                    return applicationValue;
                // Throws rather than returning null, because callers cast the result to
                // Style, IValueConverter or OnPlatform<double>. A null style would silently drop formatting,
                // and a null unboxed to double would throw a less clear NullReferenceException.
                throw new global::System.Collections.Generic.KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
