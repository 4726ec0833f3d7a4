/*
 * Builds, in code, the visual tree for one imported transaction row in the import data page's
 * list. LoadDataTemplate creates a fresh Grid with its own name scope on every call, fills it with
 * a framed layout and returns it as the row's content. Bindings are resolved against the row's
 * binding context, and the IsWide flag is read from the nearest ancestor whose binding context is
 * an ImportDataViewModel. Styles and converters come through FindResource, which searches
 * parentValues before the application resources. The private helpers register names, build the
 * IsWide binding and build the triggers that hide elements.
 */
using System;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.ViewModels.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Obleza.Views.Tools
{
    public partial class ImportDataPage : Obleza.Helpers.InitializableContentPage
    {
        private sealed partial class TransactionItemTemplate
        {
            /// <summary>
            /// Each call creates new elements and a new name scope, so every row gets its own tree
            /// and the names registered below do not collide between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var nameScope = new NameScope();

                var root = new Grid
                {
                    Margin = new Thickness(2.0)
                };
                // Attaching the scope to the root ties the names registered on inner elements to
                // this row's tree.
                NameScope.SetNameScope(root, nameScope);

                var frame = new Frame
                {
                    Style = (Style)FindResource("ListFrameStyle"),
                    Margin = new Thickness(2.0)
                };

                // Column 0 is a fixed 20 units wide, which fits the two 10-unit indicator bars
                // side by side; column 1 takes the remaining width for the content.
                var frameGrid = new Grid
                {
                    Padding = new Thickness(0.0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(20.0) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var indicatorLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0.0
                };
                Grid.SetColumn(indicatorLayout, 0);

                // Its colour comes from the TransactionTypeToColorConverter applied to the row's
                // TransactionType.
                var typeIndicator = new BoxView
                {
                    WidthRequest = 10.0
                };
                typeIndicator.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));
                indicatorLayout.Children.Add(typeIndicator);

                // Shown only while IsDuplicated is true, so a duplicated row gets a second bar
                // next to the type bar.
                var duplicateIndicator = new BoxView
                {
                    WidthRequest = 10.0
                };
                // The light or dark colour resource is chosen by the current app theme.
                duplicateIndicator.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                    FindResource("OverdueColor_Light"),
                    FindResource("OverdueColor_Dark"));
                duplicateIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDuplicated"));
                indicatorLayout.Children.Add(duplicateIndicator);

                frameGrid.Children.Add(indicatorLayout);

                // Four columns (Auto, Auto, Star, Auto) and three rows; the children below use
                // columns 1 to 3 only, and the wide triggers move them between these cells.
                var contentGrid = new Grid
                {
                    Margin = new Thickness(0.0),
                    Padding = new Thickness(0.0),
                    RowSpacing = 0.0,
                    ColumnSpacing = 0.0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                Grid.SetColumn(contentGrid, 1);

                // Narrow placement is row 1, columns 1 to 3. When IsWide matches "True", the
                // trigger moves it to column 2, rows 0 and 1, so that it sits beside the remarks
                // and amount instead of above them.
                var categoryLayout = new StackLayout
                {
                    Margin = new Thickness(16.0, 0.0, 0.0, 0.0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 1.0
                };
                RegisterName(nameScope, "categoryLayout", categoryLayout);
                Grid.SetRow(categoryLayout, 1);
                Grid.SetColumn(categoryLayout, 1);
                Grid.SetColumnSpan(categoryLayout, 3);

                var categoryWideTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = CreateIsWideBinding(),
                    Value = "True"
                };
                categoryWideTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 2 });
                categoryWideTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 1 });
                categoryWideTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 0 });
                categoryWideTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 2 });
                categoryLayout.Triggers.Add(categoryWideTrigger);
                // The three hide triggers set IsVisible to false for Transfer, Loan and
                // LoanAmortization rows. When none of them match, visibility falls back to its
                // normal value, so the category shows for every other type.
                categoryLayout.Triggers.Add(CreateHideTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.Transfer));
                categoryLayout.Triggers.Add(CreateHideTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.Loan));
                categoryLayout.Triggers.Add(CreateHideTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.LoanAmortization));

                var categoryImage = new SvgCachedImage
                {
                    Margin = new Thickness(1.0)
                };
                categoryImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("CategoryImage"));
                categoryImage.Style = (Style)FindResource("CategoryImageStyle");
                categoryLayout.Children.Add(categoryImage);

                var categoryNameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0.0,
                    Margin = new Thickness(4.0, 0.0)
                };
                RegisterName(nameScope, "categoryNameLayout", categoryNameLayout);

                var parentCategoryLabel = new Label();
                parentCategoryLabel.SetBinding(Label.TextProperty, new Binding("ParentCategoryName"));
                parentCategoryLabel.Style = (Style)FindResource("SmallLabelStyle");
                parentCategoryLabel.Margin = new Thickness(0.0);
                parentCategoryLabel.VerticalOptions = LayoutOptions.Center;
                parentCategoryLabel.SetOnAppTheme(Label.TextColorProperty,
                    FindResource("DimmedTextColor_Light"),
                    FindResource("DimmedTextColor_Dark"));
                // Hides the parent name line when ParentCategoryName equals the empty string,
                // leaving only the category name.
                parentCategoryLabel.Triggers.Add(CreateHideTrigger(typeof(Label), new Binding("ParentCategoryName"), ""));
                categoryNameLayout.Children.Add(parentCategoryLabel);

                var categoryNameLabel = new Label();
                RegisterName(nameScope, "categoryNameLabel", categoryNameLabel);
                categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
                categoryNameLabel.Style = (Style)FindResource("NormalLabelStyle");
                categoryNameLabel.Margin = new Thickness(0.0);
                categoryNameLayout.Children.Add(categoryNameLabel);

                categoryLayout.Children.Add(categoryNameLayout);
                contentGrid.Children.Add(categoryLayout);

                // Narrow placement is row 2, columns 1 and 2; in wide mode it keeps row 2 but
                // spans only column 2, because the category now occupies column 2 in rows 0 and 1.
                var remarksLabel = new Label();
                Grid.SetRow(remarksLabel, 2);
                Grid.SetColumn(remarksLabel, 1);
                Grid.SetColumnSpan(remarksLabel, 2);
                remarksLabel.SetBinding(Label.TextProperty, new Binding("Remarks"));
                remarksLabel.Margin = new Thickness(56.0, 0.0, 8.0, 0.0);
                remarksLabel.Style = (Style)FindResource("RemarksLabelStyle");
                // Hidden whenever the view model reports IsRemarksEmpty as "True", whatever the
                // wide state.
                remarksLabel.Triggers.Add(CreateHideTrigger(typeof(Label), new Binding("IsRemarksEmpty"), "True"));

                var remarksWideTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = CreateIsWideBinding(),
                    Value = "True"
                };
                remarksWideTrigger.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = 2 });
                remarksWideTrigger.Setters.Add(new Setter { Property = Grid.ColumnSpanProperty, Value = 1 });
                remarksLabel.Triggers.Add(remarksWideTrigger);
                contentGrid.Children.Add(remarksLabel);

                // In narrow mode it sits in row 2, column 3. In wide mode it spans rows 0 to 2 of
                // column 3, so it stays vertically centred beside the whole row.
                var amountLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                RegisterName(nameScope, "amountLayout", amountLayout);
                Grid.SetRow(amountLayout, 2);
                Grid.SetColumn(amountLayout, 3);

                var amountWideTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = CreateIsWideBinding(),
                    Value = "True"
                };
                amountWideTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 0 });
                amountWideTrigger.Setters.Add(new Setter { Property = Grid.RowSpanProperty, Value = 3 });
                amountLayout.Triggers.Add(amountWideTrigger);

                var amountLabel = new Label();
                // The amount text is produced by the CurrencyConverter resource, not by formatting
                // in this code.
                amountLabel.SetBinding(Label.TextProperty,
                    new Binding("Amount", converter: (IValueConverter)FindResource("CurrencyConverter")));
                amountLabel.Style = (Style)FindResource("AmountLabelStyle");
                amountLabel.Margin = new Thickness(4.0, 0.0);
                amountLayout.Children.Add(amountLabel);

                contentGrid.Children.Add(amountLayout);
                frameGrid.Children.Add(contentGrid);

                frame.Content = frameGrid;
                root.Children.Add(frame);
                // Returning the root Grid (not the frame) keeps the name scope set on it as part
                // of the row's tree.
                return root;
            }

            /// <summary>
            /// Adds the element to the given scope under the name and copies the name into StyleId
            /// only when no StyleId is set yet, so an existing StyleId is kept. The names used in
            /// this template are distinct within one scope.
            /// </summary>
            private static void RegisterName(NameScope nameScope, string name, Element element)
            {
                ((INameScope)nameScope).RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            /// <summary>
            /// Looks up the visual tree for the nearest ancestor whose binding context is an
            /// ImportDataViewModel and binds to its IsWide, so all rows follow the page-level state
            /// rather than the row item. A new Binding is returned on each call, and each trigger
            /// uses its own.
            /// </summary>
            private static Binding CreateIsWideBinding()
            {
                return new Binding("IsWide",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ImportDataViewModel)));
            }

            /// <summary>
            /// Returns a DataTrigger on the given element type that sets IsVisible to false while
            /// the binding's value matches the given value. Several such triggers on one element
            /// act as an OR: the element hides if any of them matches.
            /// </summary>
            private static DataTrigger CreateHideTrigger(Type targetType, BindingBase binding, object value)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = binding,
                    Value = value
                };
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                return trigger;
            }

            /// <summary>
            /// Returns the first match in the Resources of the parentValues entries that are
            /// VisualElements, checked in order, and then tries the application resources. A key
            /// found nowhere yields null; a null Style is accepted by the casts above.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Entries that are not VisualElements are skipped, since only
                        // VisualElement exposes the Resources dictionary searched here.
                        if (parent is VisualElement provider
                            && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Checked only after every parent has missed, so a parent resource with the same
                // key takes priority over the application-wide one.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                return null;
            }
        }
    }
}
