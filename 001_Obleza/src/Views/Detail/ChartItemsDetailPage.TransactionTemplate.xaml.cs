/*
 * Builds the visual tree for one transaction row of the chart-items detail list and returns its
 * root as an object. A Grid root holds a Frame whose two-column grid has a colour-marker strip on
 * the left and a detail grid on the right. The detail grid stacks three alternative middle
 * sections (category, loan, transfer) in the same cell, and data triggers or a binding on the
 * row's item pick which one shows. None of the bindings set a source, so their values come from
 * whatever binding context the row receives. Resources are found through FindStaticResource, which
 * checks the page first and then the application.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Detail
{
    public partial class ChartItemsDetailPage : global::Obleza.Helpers.InitializableContentPage
    {
        /// <summary>
        /// Each call makes a new tree with its own name scope, so the seven registered names are
        /// unique per row and do not clash between rows. Named elements are created and registered
        /// first, then configured, then nested from the inside out, ending with the frame added to
        /// the root.
        /// </summary>
        private object LoadDataTemplate ()
        {
            var  __root = new Grid ();
            var  __nameScope = new global::Xamarin.Forms.Internals.NameScope();
            // Attaching the scope to the root lets name lookups made inside this tree find the
            // elements registered below.
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(__root, __nameScope);
            var  __frame = new global::Xamarin.Forms.Frame ();
            var  __grid = new global::Xamarin.Forms.Grid ();
            var  __markerLayout = new StackLayout ();
            var  __detailGrid = new Grid ();
            var  __categoryLayout = new StackLayout ();
            var  __categoryNameLayout = new StackLayout ();
            var  __categoryNameLabel = new Label ();
            var  __loanLayout = new StackLayout ();
            var  __transferLayout = new StackLayout ();
            var  __commentsLabel = new Label ();
            var  __amountLayout = new StackLayout ();

            // Registration also fills in StyleId when it is unset, so these elements can be
            // identified by the same name.
            RegisterTemplateName(__nameScope, "categoryLayout", __categoryLayout);
            RegisterTemplateName(__nameScope, "categoryNameLayout", __categoryNameLayout);
            RegisterTemplateName(__nameScope, "categoryNameLabel", __categoryNameLabel);
            RegisterTemplateName(__nameScope, "loanLayout", __loanLayout);
            RegisterTemplateName(__nameScope, "transferLayout", __transferLayout);
            RegisterTemplateName(__nameScope, "commentsLabel", __commentsLabel);
            RegisterTemplateName(__nameScope, "amountLayout", __amountLayout);

            __root.SetValue(View.MarginProperty, new Thickness(2));
            // If the resource is missing, FindStaticResource returns null and the cast gives a
            // null Style, so the frame keeps its default look.
            __frame.Style = (Style)FindStaticResource("ListFrameStyle");
            __frame.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(2, 2, 2, 2));
            // Column 0 sizes to the marker strip and column 1 takes all remaining width.
            __grid.SetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty, new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"));
            __grid.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 0));

            __markerLayout.SetValue(Grid.ColumnProperty, 0);
            __markerLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            __markerLayout.SetValue(StackLayout.SpacingProperty, 0.0);

            var  __BoxView = new BoxView ();
            // The strip's colour follows the item's TransactionType through the converter. If that
            // resource is missing, the `as` cast yields null and the binding runs without a
            // converter.
            __BoxView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TransactionType", converter: FindStaticResource("TransactionTypeToColorConverter") as IValueConverter));
            __BoxView.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 10.0);
            __markerLayout.Children.Add(__BoxView);

            var  __BoxView1 = new BoxView ();
            // ToColor turns a missing or non-Color resource into Color.Default, so a missing theme
            // colour does not throw here.
            __BoxView1.SetAppThemeColor(VisualElement.BackgroundColorProperty, ToColor(FindStaticResource("SyncColor_Light")), ToColor(FindStaticResource("SyncColor_Dark")));
            // The sync strip starts hidden. The trigger below shows it while IsSynced matches
            // "False", which widens the marker from 10 to 20 units.
            __BoxView1.SetValue(VisualElement.IsVisibleProperty, false);
            __BoxView1.SetValue(VisualElement.WidthRequestProperty, 10.0);
            __BoxView1.Triggers.Add(CreateDataTrigger(typeof(BoxView), "IsSynced", "False", VisualElement.IsVisibleProperty, true));
            __markerLayout.Children.Add(__BoxView1);
            __grid.Children.Add(__markerLayout);

            __detailGrid.SetValue(Grid.ColumnProperty, 1);
            __detailGrid.SetValue(View.MarginProperty, new Thickness(0));
            // No child is placed in row 0 or column 0. With Auto sizing and zero spacing, they
            // take no room, so the content effectively starts at row 1, column 1.
            __detailGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,*,Auto"));
            __detailGrid.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            __detailGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *, Auto"));
            __detailGrid.SetValue(Grid.RowSpacingProperty, 0.0);
            __detailGrid.SetValue(Grid.ColumnSpacingProperty, 0.0);

            // The category, loan and transfer layouts all share row 1, columns 1 to 3. Which one
            // is seen depends only on their visibility settings.
            __categoryLayout.SetValue(Grid.RowProperty, 1);
            __categoryLayout.SetValue(Grid.ColumnProperty, 1);
            __categoryLayout.SetValue(Grid.ColumnSpanProperty, 3);
            __categoryLayout.SetValue(View.MarginProperty, new Thickness(8, 0, 0, 0));
            __categoryLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            __categoryLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __categoryLayout.SetValue(StackLayout.SpacingProperty, 1.0);
            // Each of these three triggers hides the category section for one non-category type.
            // For any other TransactionType, none of them fires and the section keeps its default
            // visibility.
            __categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), "TransactionType", TransactionType.Transfer, VisualElement.IsVisibleProperty, false));
            __categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), "TransactionType", TransactionType.Loan, VisualElement.IsVisibleProperty, false));
            __categoryLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), "TransactionType", TransactionType.LoanAmortization, VisualElement.IsVisibleProperty, false));

            var  __categoryImage = new SvgCachedImage ();
            __categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
            __categoryImage.SetValue(View.MarginProperty, new Thickness(1));
            __categoryImage.SetValue(VisualElement.WidthRequestProperty, 40.0);
            __categoryImage.SetValue(VisualElement.HeightRequestProperty, 40.0);
            __categoryImage.Style = (Style)FindStaticResource("CategoryImageStyle");
            __categoryLayout.Children.Add(__categoryImage);

            __categoryNameLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            __categoryNameLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __categoryNameLayout.SetValue(StackLayout.SpacingProperty, 0.0);
            __categoryNameLayout.SetValue(View.MarginProperty, new Thickness(4, 0));

            var  __parentCategoryLabel = new Label ();
            __parentCategoryLabel.SetBinding(Label.TextProperty, new Binding("ParentCategoryName"));
            __parentCategoryLabel.Style = (Style)FindStaticResource("SmallLabelStyle");
            __parentCategoryLabel.SetValue(View.MarginProperty, new Thickness(0));
            __parentCategoryLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __parentCategoryLabel.SetAppThemeColor(Label.TextColorProperty, ToColor(FindStaticResource("DimmedTextColor_Light")), ToColor(FindStaticResource("DimmedTextColor_Dark")));
            // The parent-category line is hidden only while ParentCategoryName matches the empty
            // string, which leaves just the category name.
            __parentCategoryLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "ParentCategoryName", "", VisualElement.IsVisibleProperty, false));
            __categoryNameLayout.Children.Add(__parentCategoryLabel);

            __categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
            __categoryNameLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
            __categoryNameLabel.SetValue(View.MarginProperty, new Thickness(0));
            __categoryNameLayout.Children.Add(__categoryNameLabel);
            __categoryLayout.Children.Add(__categoryNameLayout);
            __detailGrid.Children.Add(__categoryLayout);

            __loanLayout.SetValue(Grid.RowProperty, 1);
            __loanLayout.SetValue(Grid.ColumnProperty, 1);
            __loanLayout.SetValue(Grid.ColumnSpanProperty, 3);
            __loanLayout.SetValue(View.MarginProperty, new Thickness(8, 0, 0, 0));
            __loanLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            __loanLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __loanLayout.SetValue(StackLayout.SpacingProperty, 1.0);
            // Unlike the other two sections, loan visibility is bound directly to IsLoan instead
            // of being set by type triggers.
            __loanLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoan"));

            var  __loanImage = new SvgCachedImage ();
            // The loan icon comes from a fixed image name rather than from the item, so every loan
            // row shows the same icon.
            __loanImage.Source = (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = "Items.loan" }).ProvideValue(null);
            __loanImage.SetValue(View.MarginProperty, new Thickness(1));
            __loanImage.Style = (Style)FindStaticResource("CategoryImageStyle");
            __loanLayout.Children.Add(__loanImage);

            var  __loanNameLayout = new StackLayout ();
            __loanNameLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            __loanNameLayout.SetValue(View.MarginProperty, new Thickness(4, 0));
            __loanNameLayout.SetValue(StackLayout.SpacingProperty, 0.0);

            var  __loanNameLabel = new Label ();
            __loanNameLabel.SetBinding(Label.TextProperty, new Binding("LoanName"));
            __loanNameLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
            __loanNameLabel.SetValue(View.MarginProperty, new Thickness(0));
            __loanNameLayout.Children.Add(__loanNameLabel);

            var  __amortizationLabel = new Label ();
            // The translated text is looked up once, when the tree is built, and assigned as a
            // fixed value rather than bound.
            __amortizationLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "AmortizationString" }).ProvideValue(null);
            __amortizationLabel.Style = (Style)FindStaticResource("SmallInfoLabelStyle");
            __amortizationLabel.SetValue(View.MarginProperty, new Thickness(0));
            // The amortization note starts hidden and appears only for LoanAmortization rows. A
            // plain Loan row shows only the loan name.
            __amortizationLabel.SetValue(VisualElement.IsVisibleProperty, false);
            __amortizationLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "TransactionType", TransactionType.LoanAmortization, VisualElement.IsVisibleProperty, true));
            __loanNameLayout.Children.Add(__amortizationLabel);
            __loanLayout.Children.Add(__loanNameLayout);
            __detailGrid.Children.Add(__loanLayout);

            __transferLayout.SetValue(Grid.RowProperty, 1);
            __transferLayout.SetValue(Grid.ColumnProperty, 1);
            __transferLayout.SetValue(Grid.ColumnSpanProperty, 3);
            __transferLayout.SetValue(View.MarginProperty, new Thickness(8, 0, 0, 0));
            __transferLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            __transferLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __transferLayout.SetValue(StackLayout.SpacingProperty, 1.0);
            // This section is the reverse of the category one: hidden by default and shown only
            // while TransactionType matches Transfer.
            __transferLayout.SetValue(VisualElement.IsVisibleProperty, false);
            __transferLayout.Triggers.Add(CreateDataTrigger(typeof(StackLayout), "TransactionType", TransactionType.Transfer, VisualElement.IsVisibleProperty, true));

            var  __transferImage = new SvgCachedImage ();
            // Transfers reuse the item's CategoryImage property for their icon.
            __transferImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
            __transferImage.SetValue(View.MarginProperty, new Thickness(1));
            __transferImage.Style = (Style)FindStaticResource("CategoryImageStyle");
            __transferLayout.Children.Add(__transferImage);

            var  __transferNameLayout = new StackLayout ();
            __transferNameLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            __transferNameLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            __transferNameLayout.SetValue(StackLayout.SpacingProperty, 0.0);
            __transferNameLayout.SetValue(View.MarginProperty, new Thickness(4, 0));

            var  __transferDirectionLabel = new Label ();
            __transferDirectionLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "TransferToString" }).ProvideValue(null);
            __transferDirectionLabel.Style = (Style)FindStaticResource("SmallLabelStyle");
            __transferDirectionLabel.SetAppThemeColor(Label.TextColorProperty, ToColor(FindStaticResource("DimmedTextColor_Light")), ToColor(FindStaticResource("DimmedTextColor_Dark")));
            // The label shows the "to" text by default. While IsIncomeTransfer matches "True", the
            // trigger swaps in the "from" text, and the "to" text returns when the match ends.
            __transferDirectionLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsIncomeTransfer", "True", Label.TextProperty,
                ((IMarkupExtension)new TranslateExtension { Text = "TransferFromString" }).ProvideValue(null)));
            __transferNameLayout.Children.Add(__transferDirectionLabel);

            var  __destinationAccountLabel = new Label ();
            __destinationAccountLabel.SetBinding(Label.TextProperty, new Binding("DestinationAccountName"));
            __destinationAccountLabel.Style = (Style)FindStaticResource("NormalLabelStyle");
            __destinationAccountLabel.SetValue(View.MarginProperty, new Thickness(6, 0));
            __transferNameLayout.Children.Add(__destinationAccountLabel);
            __transferLayout.Children.Add(__transferNameLayout);
            __detailGrid.Children.Add(__transferLayout);

            // The remarks sit in row 2 across columns 1 and 2, which leaves column 3 free for the
            // amount. The 48-unit left margin indents the text past the icon area.
            __commentsLabel.SetValue(Grid.RowProperty, 2);
            __commentsLabel.SetValue(Grid.ColumnProperty, 1);
            __commentsLabel.SetValue(Grid.ColumnSpanProperty, 2);
            __commentsLabel.SetBinding(Label.TextProperty, new Binding("Remarks"));
            __commentsLabel.SetValue(View.MarginProperty, new Thickness(48, 0, 8, 0));
            __commentsLabel.Style = (Style)FindStaticResource("RemarksLabelStyle");
            // The remarks label is hidden while IsRemarksEmpty matches "True", so rows without
            // remarks show no empty line.
            __commentsLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "IsRemarksEmpty", "True", VisualElement.IsVisibleProperty, false));
            __detailGrid.Children.Add(__commentsLabel);

            // The amount sits in the last (Auto) column of row 2 and is end-aligned, so it hugs
            // the row's right edge.
            __amountLayout.SetValue(Grid.RowProperty, 2);
            __amountLayout.SetValue(Grid.ColumnProperty, 3);
            __amountLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            __amountLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
            __amountLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

            var  __amountLabel = new Label ();
            // CurrencyConverter formats Amount for display. If that resource is missing, the raw
            // value is shown without conversion.
            __amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", converter: FindStaticResource("CurrencyConverter") as IValueConverter));
            __amountLabel.Style = (Style)FindStaticResource("AmountLabelStyle");
            __amountLabel.SetValue(View.MarginProperty, new Thickness(4, 0));
            __amountLayout.Children.Add(__amountLabel);
            __detailGrid.Children.Add(__amountLayout);

            __grid.Children.Add(__detailGrid);
            // The grid becomes the frame's single content, and the frame is added to the root only
            // after the whole subtree is assembled.
            __frame.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, __grid);
            __root.Children.Add(__frame);

            return __root;
        }

        /// <summary>
        /// Registers the element under the name in the given scope. It sets StyleId to the same
        /// name only when StyleId is null, so an existing StyleId is kept.
        /// </summary>
        private static void RegisterTemplateName(global::Xamarin.Forms.Internals.INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }

        /// <summary>
        /// Builds a trigger with a single setter that applies while the value at path on the
        /// binding context equals value; when the match ends, the property goes back to its earlier
        /// value. For example, ("IsRemarksEmpty", "True", IsVisibleProperty, false) hides a label
        /// only while remarks are empty. Each call returns a new trigger, so triggers are never
        /// shared between elements.
        /// </summary>
        private static DataTrigger CreateDataTrigger(Type targetType, string path, object value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        /// <summary>
        /// Looks in the page's Resources first, so a page entry overrides an application entry with
        /// the same key. It returns null when neither has the key or no Application.Current exists,
        /// and callers handle that by getting a null style, no converter, or Color.Default.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private static Color ToColor(object value)
        {
            // A null or non-Color value becomes Color.Default, so theme colours fall back to the
            // default instead of failing a cast.
            return value is Color color ? color : Color.Default;
        }
    }
}
