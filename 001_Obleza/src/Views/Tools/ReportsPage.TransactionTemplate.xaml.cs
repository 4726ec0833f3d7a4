/*
 * Builds the list row for one transaction in code: a frame around a coloured type strip and a
 * three-by-three content grid holding a category block, a loan block, remarks and a formatted
 * amount. By default the category sits in the middle row and the remarks and amount share the
 * bottom row. Data triggers bound to IsWide, taken from the nearest ancestor binding context of
 * type ReportsViewModel, rearrange these into a side-by-side layout. Styles, converters and
 * colours come from LookupResource, which checks the page's resources before the application's.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfDataGrid.XForms;

namespace Obleza.Views.Tools
{
    public partial class ReportsPage : InitializableContentPage
    {
        /// <summary>
        /// Expression-bodied, so each read creates a new DataTemplate, and the factory builds a
        /// separate view tree for every row it is used for.
        /// </summary>
        private DataTemplate TransactionItemTemplate => new DataTemplate(CreateTransactionItemView);

        private View CreateTransactionItemView()
        {
            var root = new Grid();

            // Resources are resolved when each row is built. A key found in neither dictionary
            // throws at that point.
            var frame = new Frame
            {
                Style = (Style)LookupResource("ListFrameStyle"),
                Margin = new Thickness(8, 2)
            };

            // The Auto column takes the colour strip and the Star column takes the rest of the
            // row.
            var frameGrid = new Grid
            {
                Padding = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Coloured strip showing the transaction type
            var colorStrip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Grid.SetColumn(colorStrip, 0);
            var colorBox = new BoxView { WidthRequest = 10 };
            // The strip colour is computed from the row's TransactionType by the
            // TransactionTypeToColorConverter resource.
            colorBox.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("TransactionType", converter: (IValueConverter)LookupResource("TransactionTypeToColorConverter")));
            colorStrip.Children.Add(colorBox);
            frameGrid.Children.Add(colorStrip);

            // Columns are Auto, Star and Auto, and rows are Auto, Star and Auto. In the default
            // layout row 0 holds nothing, and the remarks and amount both sit in row 2, with the
            // amount aligned to the end of column 2.
            var contentGrid = new Grid
            {
                Margin = 0,
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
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

            // Category
            var categoryLayout = new StackLayout
            {
                StyleId = "categoryLayout",
                Margin = new Thickness(4, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1
            };
            Grid.SetRow(categoryLayout, 1);
            Grid.SetColumn(categoryLayout, 0);
            Grid.SetColumnSpan(categoryLayout, 3);
            // In the wide layout the category moves to the middle column and spans rows 0 and 1,
            // leaving row 2 for the remarks under it.
            categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), CreateIsWideBinding(), true,
                new Setter { Property = Grid.ColumnProperty, Value = 1 },
                new Setter { Property = Grid.ColumnSpanProperty, Value = 1 },
                new Setter { Property = Grid.RowProperty, Value = 0 },
                new Setter { Property = Grid.RowSpanProperty, Value = 2 }));
            // A DataTrigger holds one value, so transfers, loans and amortizations each need their
            // own trigger to hide the category block.
            categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.Transfer,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.Loan,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), new Binding("TransactionType"), TransactionType.LoanAmortization,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));

            var categoryImage = new SvgCachedImage { Margin = 1 };
            categoryImage.SetBinding(CachedImage.SourceProperty, "CategoryImage");
            categoryImage.Style = (Style)LookupResource("CategoryImageStyle");
            categoryLayout.Children.Add(categoryImage);

            var categoryNameLayout = new StackLayout
            {
                StyleId = "categoryNameLayout",
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Margin = new Thickness(4, 0)
            };

            var parentCategoryLabel = new Label();
            parentCategoryLabel.SetBinding(Label.TextProperty, "ParentCategoryName");
            parentCategoryLabel.Style = (Style)LookupResource("SmallLabelStyle");
            parentCategoryLabel.Margin = 0;
            parentCategoryLabel.VerticalOptions = LayoutOptions.Center;
            // Picks the light or dark dimmed colour from the current app theme.
            parentCategoryLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)LookupResource("DimmedTextColor_Light"),
                (Color)LookupResource("DimmedTextColor_Dark"));
            parentCategoryLabel.LineBreakMode = LineBreakMode.TailTruncation;
            // The parent name line is hidden only when the bound value is an empty string.
            parentCategoryLabel.Triggers.Add(CreateDataTrigger(typeof(Label), new Binding("ParentCategoryName"), "",
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            categoryNameLayout.Children.Add(parentCategoryLabel);

            var categoryNameLabel = new Label { StyleId = "categoryNameLabel" };
            categoryNameLabel.SetBinding(Label.TextProperty, "CategoryName");
            categoryNameLabel.Style = (Style)LookupResource("NormalLabelStyle");
            categoryNameLabel.Margin = 0;
            categoryNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            categoryNameLayout.Children.Add(categoryNameLabel);

            categoryLayout.Children.Add(categoryNameLayout);
            contentGrid.Children.Add(categoryLayout);

            // Loan
            var loanLayout = new StackLayout
            {
                StyleId = "loanLayout",
                Margin = new Thickness(4, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1
            };
            // Shares the category block's cell. Its visibility follows IsLoan rather than the type
            // triggers used above.
            Grid.SetRow(loanLayout, 1);
            Grid.SetColumn(loanLayout, 0);
            Grid.SetColumnSpan(loanLayout, 3);
            loanLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoan");

            // The icon is fixed rather than bound. ProvideValue is called with a null service
            // provider and its result is cast to string, which the implicit string-to-ImageSource
            // conversion turns into the image source.
            var loanImage = new SvgCachedImage
            {
                Source = (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = "Items.loan" }).ProvideValue(null),
                Margin = 1
            };
            loanImage.Style = (Style)LookupResource("CategoryImageStyle");
            loanLayout.Children.Add(loanImage);

            var loanNameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(4, 0),
                Spacing = 0
            };

            var loanNameLabel = new Label();
            loanNameLabel.SetBinding(Label.TextProperty, "LoanName");
            loanNameLabel.Style = (Style)LookupResource("NormalLabelStyle");
            loanNameLabel.Margin = 0;
            loanNameLayout.Children.Add(loanNameLabel);

            // The text is resolved once, when the row is built. The label starts hidden and is
            // shown only for LoanAmortization rows.
            var amortizationLabel = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AmortizationString" }).ProvideValue(null),
                Style = (Style)LookupResource("SmallInfoLabelStyle"),
                Margin = 0,
                IsVisible = false
            };
            amortizationLabel.Triggers.Add(CreateDataTrigger(typeof(Label), new Binding("TransactionType"), TransactionType.LoanAmortization,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
            loanNameLayout.Children.Add(amortizationLabel);

            loanLayout.Children.Add(loanNameLayout);
            contentGrid.Children.Add(loanLayout);

            // Remarks
            var commentsLabel = new Label { StyleId = "commentsLabel" };
            Grid.SetRow(commentsLabel, 2);
            Grid.SetColumn(commentsLabel, 0);
            Grid.SetColumnSpan(commentsLabel, 3);
            commentsLabel.SetBinding(Label.TextProperty, "Remarks");
            // The 48-unit left margin indents the remarks under the category text rather than
            // under the icon.
            commentsLabel.Margin = new Thickness(48, 0, 8, 0);
            commentsLabel.Style = (Style)LookupResource("RemarksLabelStyle");
            commentsLabel.Triggers.Add(CreateDataTrigger(typeof(Label), new Binding("IsRemarksEmpty"), true,
                new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
            // In the wide layout the remarks move into the middle column only, leaving column 2 to
            // the amount.
            commentsLabel.Triggers.Add(CreateDataTrigger(typeof(Label), CreateIsWideBinding(), true,
                new Setter { Property = Grid.ColumnProperty, Value = 1 },
                new Setter { Property = Grid.ColumnSpanProperty, Value = 1 }));
            contentGrid.Children.Add(commentsLabel);

            // Amount
            var amountLayout = new StackLayout
            {
                StyleId = "amountLayout",
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(amountLayout, 2);
            Grid.SetColumn(amountLayout, 2);
            // In the wide layout the amount spans all three rows and is centred vertically beside
            // the category and remarks.
            amountLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), CreateIsWideBinding(), true,
                new Setter { Property = Grid.RowProperty, Value = 0 },
                new Setter { Property = Grid.RowSpanProperty, Value = 3 }));

            var amountLabel = new Label();
            // The raw Amount is shown as text through the CurrencyConverter resource.
            amountLabel.SetBinding(Label.TextProperty,
                new Binding("Amount", converter: (IValueConverter)LookupResource("CurrencyConverter")));
            amountLabel.Style = (Style)LookupResource("AmountLabelStyle");
            amountLabel.Margin = new Thickness(4, 0);
            amountLayout.Children.Add(amountLabel);
            contentGrid.Children.Add(amountLayout);

            frameGrid.Children.Add(contentGrid);
            frame.Content = frameGrid;
            root.Children.Add(frame);
            return root;
        }

        /// <summary>
        /// Each call returns a new Binding, so each trigger gets its own instance.
        /// </summary>
        private static Binding CreateIsWideBinding()
        {
            return new Binding("IsWide",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ReportsViewModel)));
        }

        /// <summary>
        /// Setters are added in the order given and applied when the bound value equals value.
        /// </summary>
        private static DataTrigger CreateDataTrigger(Type targetType, BindingBase binding, object value, params Setter[] setters)
        {
            var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
            foreach (var setter in setters)
                trigger.Setters.Add(setter);
            return trigger;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the page dictionary is tried only when it is not
        /// null, and the application dictionary is tried next. When both miss, the indexer on the
        /// last line throws KeyNotFoundException.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value) || Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
