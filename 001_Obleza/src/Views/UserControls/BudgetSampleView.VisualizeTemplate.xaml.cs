/*
 * Builds, in code, the visual tree for one budget row: a frame holding a three-row grid with a
 * header (category icon, name and available balance), a progress bar, and a footer (expense,
 * translated separator, amount and period). LoadDataTemplate creates every element, wires bindings
 * against whatever BindingContext the returned frame receives, and pulls styles and converters
 * through FindResource. FindResource checks the elements in parentValues before falling back to
 * application resources. A key that is not found, or a resource of the wrong type, leaves the
 * style or converter null instead of throwing.
 */
namespace Obleza.Views.UserControls {
    using System;
    using Xamarin.Forms;
    
    
    public partial class BudgetSampleView : global::Xamarin.Forms.ContentView {
        
        private sealed partial class VisualizeBudgetItemTemplate {
            
            /// <summary>
            /// Each call returns a new, independent frame, so every row gets its own element
            /// instances. None of the bound values are read here; they are only resolved once a
            /// BindingContext is set.
            /// </summary>
            internal object LoadDataTemplate() {
                var frame = new global::Xamarin.Forms.Frame();
                var rootGrid = new global::Xamarin.Forms.Grid();
                var headerGrid = new global::Xamarin.Forms.Grid();
                var categoryStack = new global::Xamarin.Forms.StackLayout();
                var categoryImage = new global::FFImageLoading.Svg.Forms.SvgCachedImage();
                var categoryNameLabel = new global::Xamarin.Forms.Label();
                var availableLabel = new global::Xamarin.Forms.Label();
                var progressBar = new global::Syncfusion.XForms.ProgressBar.SfLinearProgressBar();
                var footerGrid = new global::Xamarin.Forms.Grid();
                var amountStack = new global::Xamarin.Forms.StackLayout();
                var expenseLabel = new global::Xamarin.Forms.Label();
                var ofLabel = new global::Xamarin.Forms.Label();
                var amountLabel = new global::Xamarin.Forms.Label();
                var periodLabel = new global::Xamarin.Forms.Label();

                // A missing "ListFrameStyle" makes the `as` cast yield null, leaving the frame
                // unstyled rather than failing.
                frame.Style = FindResource("ListFrameStyle") as global::Xamarin.Forms.Style;
                frame.Margin = new global::Xamarin.Forms.Thickness(4D);

                // All three rows are Auto, so the card's height is the sum of the header, bar and
                // footer heights, not a share of the available space.
                rootGrid.RowDefinitions = new global::Xamarin.Forms.RowDefinitionCollection {
                    new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto },
                    new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto },
                    new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto }
                };

                global::Xamarin.Forms.Grid.SetRow(headerGrid, 0);
                // The Star column takes whatever width the Auto column leaves, so the
                // available-balance label keeps its natural width at the right edge and the
                // category name gets the rest.
                headerGrid.ColumnDefinitions = new global::Xamarin.Forms.ColumnDefinitionCollection {
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star },
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto }
                };

                // Thickness(8, 4, 8, 0) is left, top, right, bottom: 8 on each side, 4 above and
                // none below.
                global::Xamarin.Forms.Grid.SetColumn(categoryStack, 0);
                categoryStack.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                categoryStack.Margin = new global::Xamarin.Forms.Thickness(8D, 4D, 8D, 0D);

                categoryImage.WidthRequest = 32D;
                categoryImage.HeightRequest = 32D;
                // Adding the image before the name places the icon to the left of the name in this
                // horizontal stack.
                categoryImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("CategoryImage"));
                categoryStack.Children.Add(categoryImage);

                categoryNameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CategoryName"));
                categoryNameLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                categoryNameLabel.Style = FindResource("NormalLabelColorStyle") as global::Xamarin.Forms.Style;
                categoryStack.Children.Add(categoryNameLabel);
                headerGrid.Children.Add(categoryStack);

                global::Xamarin.Forms.Grid.SetColumn(availableLabel, 1);
                // CurrentAvailable is bound twice: once through the currency converter for the
                // text, and once through a separate converter that picks the text colour.
                availableLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CurrentAvailable", converter: FindResource("CurrencyConverter") as global::Xamarin.Forms.IValueConverter));
                availableLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("CurrentAvailable", converter: FindResource("BalanceToColorConverter") as global::Xamarin.Forms.IValueConverter));
                availableLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
                availableLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                availableLabel.Margin = new global::Xamarin.Forms.Thickness(0D, 0D, 8D, 0D);
                // Named sizes resolve to a platform-dependent point size when the template is
                // loaded, not to a fixed number.
                availableLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Medium, typeof(global::Xamarin.Forms.Label));
                headerGrid.Children.Add(availableLabel);
                rootGrid.Children.Add(headerGrid);

                global::Xamarin.Forms.Grid.SetRow(progressBar, 1);
                progressBar.Margin = new global::Xamarin.Forms.Thickness(8D, 0D);
                // Progress also drives ProgressColor through its own converter, so the bar's fill
                // and its colour change together from one source value.
                progressBar.SetBinding(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressProperty, new global::Xamarin.Forms.Binding("Progress"));
                progressBar.SetValue(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.AnimationDurationProperty, 400);
                progressBar.SetValue(global::Syncfusion.XForms.ProgressBar.SfLinearProgressBar.CornerRadiusProperty, 2D);
                progressBar.HeightRequest = 10D;
                progressBar.SetBinding(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.ProgressColorProperty, new global::Xamarin.Forms.Binding("Progress", converter: FindResource("ProgressToColorConverter") as global::Xamarin.Forms.IValueConverter));
                // The track colour follows the app theme, taking the light or dark resource.
                // Either one is null if its key is not found.
                progressBar.SetOnAppTheme(global::Syncfusion.XForms.ProgressBar.ProgressBarBase.TrackColorProperty, FindResource("ControlBackgroundColor_Light"), FindResource("ControlBackgroundColor_Dark"));
                // TrackHeight 10 matches HeightRequest 10, so the track fills the bar's full
                // requested height.
                progressBar.SetValue(global::Syncfusion.XForms.ProgressBar.SfLinearProgressBar.TrackHeightProperty, 10D);
                rootGrid.Children.Add(progressBar);

                global::Xamarin.Forms.Grid.SetRow(footerGrid, 2);
                footerGrid.ColumnDefinitions = new global::Xamarin.Forms.ColumnDefinitionCollection {
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star },
                    new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto }
                };

                // No Grid.SetColumn is called on amountStack, so it falls in column 0, the Star
                // column of the footer grid.
                amountStack.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;

                expenseLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CurrentExpense", converter: FindResource("CurrencyConverter") as global::Xamarin.Forms.IValueConverter));
                expenseLabel.Style = FindResource("NormalLabelStyle") as global::Xamarin.Forms.Style;
                expenseLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                expenseLabel.Margin = new global::Xamarin.Forms.Thickness(8D, 0D, 0D, 4D);
                expenseLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Micro, typeof(global::Xamarin.Forms.Label));
                amountStack.Children.Add(expenseLabel);

                // The separator text is resolved once, here, and assigned as a plain string.
                // Unlike the bound labels around it, it does not update after the template is
                // loaded.
                ofLabel.Text = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Obleza.Helpers.TranslateExtension { Text = "OfString" }).ProvideValue(null) as string;
                ofLabel.Style = FindResource("NormalLabelStyle") as global::Xamarin.Forms.Style;
                ofLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                ofLabel.Margin = new global::Xamarin.Forms.Thickness(2D, 0D, 2D, 4D);
                ofLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Micro, typeof(global::Xamarin.Forms.Label));
                amountStack.Children.Add(ofLabel);

                amountLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Amount", converter: FindResource("CurrencyConverter") as global::Xamarin.Forms.IValueConverter));
                amountLabel.Style = FindResource("NormalLabelStyle") as global::Xamarin.Forms.Style;
                amountLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                amountLabel.Margin = new global::Xamarin.Forms.Thickness(0D, 0D, 0D, 4D);
                amountLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Micro, typeof(global::Xamarin.Forms.Label));
                amountStack.Children.Add(amountLabel);
                // The row reads left to right as CurrentExpense, the separator, then Amount. The
                // separator's 2-unit side margins are the only spacing between the three labels.
                footerGrid.Children.Add(amountStack);

                // The period label sits in the footer's Auto column, mirroring the
                // available-balance label in the header, with the same 8-unit right margin.
                global::Xamarin.Forms.Grid.SetColumn(periodLabel, 1);
                periodLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CurrentPeriod"));
                periodLabel.Style = FindResource("NormalLabelStyle") as global::Xamarin.Forms.Style;
                periodLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Micro, typeof(global::Xamarin.Forms.Label));
                periodLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                periodLabel.Margin = new global::Xamarin.Forms.Thickness(0D, 0D, 8D, 4D);
                footerGrid.Children.Add(periodLabel);
                rootGrid.Children.Add(footerGrid);

                // The frame is the root that the caller receives; everything else is reachable
                // only through its Content.
                frame.Content = rootGrid;
                return frame;
            }
            
            /// <summary>
            /// Resolves a resource key in a fixed order: first each element in parentValues, then
            /// Application.Current.Resources. It returns null when neither has the key.
            /// </summary>
            private object FindResource(string key) {
                // When parentValues is null, lookup goes straight to the application resources.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        // Items that are not VisualElements, or that have no resource dictionary,
                        // are skipped. The first match wins, so if two elements define
                        // "CurrencyConverter", the one earlier in the sequence supplies it.
                        if (parent is global::Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                            return value;
                        }
                    }
                }
                // Application resources are consulted only after every element has missed, so an
                // element-level definition shadows an application-wide one with the same key.
                if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object applicationValue)) {
                    return applicationValue;
                }
                // A null result is passed on to callers, which turns into a null style, converter
                // or theme colour rather than an exception.
                return null;
            }
        }
    }
}
