/*
 * Builds in code the view for one recurring item row: an outer grid holding a themed frame, with
 * narrow colored status strips on the left and a detail grid on the right showing an icon, the
 * category or loan, the remarks and the estimated amount. Every dynamic part binds to properties
 * of the row's binding context, such as TransactionType, IsSynced, IsOverdue, IsEnoughBalance,
 * RecurringType, Remarks and EstimatedAmount. The two static helpers read from
 * Application.Current.Resources, so LoadDataTemplate must run only after the application and its
 * resource keys exist. Each call returns a new tree, and its object return type fits the
 * Func<object> shape a DataTemplate accepts.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Detail
{
    public partial class ChartItemsDetailPage : InitializableContentPage
    {
        private sealed partial class RecurringItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // The outer grid only carries the margin around the frame, so the frame's own
                // style and margin stay separate from the spacing between rows.
                var root = new Grid { Margin = new Thickness(2) };

                var frame = new Frame();
                frame.Style = (Style)Resource("ListFrameStyle");
                frame.Margin = new Thickness(2);
                // SetOnAppTheme stores both the light and the dark resource, and the frame
                // background switches when the app theme changes, with no rebuild of the row.
                frame.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("ReminderListFrameBackgroundColor_Light"), Resource("ReminderListFrameBackgroundColor_Dark"));

                // The Auto column is as wide as the visible strips, and the Star column gives the
                // rest of the row to the details.
                var frameGrid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var colorLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
                Grid.SetColumn(colorLayout, 0);

                var transactionTypeBox = new BoxView { WidthRequest = 10 };
                // The first strip is always shown, and the converter resource turns the bound
                // TransactionType into its color.
                transactionTypeBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TransactionType", converter: (IValueConverter)Resource("TransactionTypeToColorConverter")));
                colorLayout.Children.Add(transactionTypeBox);

                var syncBox = new BoxView { IsVisible = false, WidthRequest = 10, Margin = new Thickness(0) };
                syncBox.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("SyncColor_Light"), Resource("SyncColor_Dark"));
                // The sync strip starts hidden, and this trigger shows it while the bound IsSynced
                // matches "False".
                var notSyncedTrigger = new DataTrigger(typeof(BoxView)) { Binding = new Binding("IsSynced"), Value = "False" };
                notSyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                syncBox.Triggers.Add(notSyncedTrigger);
                colorLayout.Children.Add(syncBox);

                var overdueBox = new BoxView { WidthRequest = 10, Margin = new Thickness(0) };
                overdueBox.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("OverdueColor_Light"), Resource("OverdueColor_Dark"));
                // Unlike the other optional strips, the overdue strip's visibility is bound
                // straight to IsOverdue, with no trigger.
                overdueBox.SetBinding(VisualElement.IsVisibleProperty, "IsOverdue");
                colorLayout.Children.Add(overdueBox);

                var shortfallBox = new BoxView { IsVisible = false, WidthRequest = 10, Margin = new Thickness(0) };
                shortfallBox.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("ShortfallColor_Light"), Resource("ShortfallColor_Dark"));
                // A MultiTrigger fires only when all of its conditions hold. The shortfall strip
                // therefore appears only when IsEnoughBalance and IsOverdue both match "False".
                // For example, an overdue row with too little balance shows the overdue strip, not
                // this one.
                var shortfallTrigger = new MultiTrigger(typeof(BoxView));
                shortfallTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsEnoughBalance"), Value = "False" });
                shortfallTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsOverdue"), Value = "False" });
                shortfallTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                shortfallBox.Triggers.Add(shortfallTrigger);
                colorLayout.Children.Add(shortfallBox);

                frameGrid.Children.Add(colorLayout);

                // The detail grid has four columns and three rows. Column 0 holds the icon, row 1
                // holds the category or loan block, and row 2 holds the remarks and the amount.
                // The Star row and Star column take the space left over.
                var detailGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    ColumnSpacing = 0,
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
                Grid.SetColumn(detailGrid, 1);

                var recurringIcon = new SvgCachedImage { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(recurringIcon, 0);
                // Spanning all three rows keeps the recurring icon vertically centered against the
                // whole detail block.
                Grid.SetRowSpan(recurringIcon, 3);
                recurringIcon.SetOnAppTheme<object>(CachedImage.SourceProperty, LoadImage("Items.recurring_light"), LoadImage("Items.recurring_dark"));
                detailGrid.Children.Add(recurringIcon);

                var categoryLayout = new StackLayout
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 1
                };
                Grid.SetRow(categoryLayout, 1);
                Grid.SetColumn(categoryLayout, 1);
                Grid.SetColumnSpan(categoryLayout, 3);
                // A DataTrigger matches a single value, so one trigger is added per transaction
                // type. The category block is hidden for transfers, loans and loan amortization.
                foreach (var hiddenType in new[] { TransactionType.Transfer, TransactionType.Loan, TransactionType.LoanAmortization })
                {
                    var hideTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding("TransactionType"), Value = hiddenType };
                    hideTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                    categoryLayout.Triggers.Add(hideTrigger);
                }

                var categoryImage = new SvgCachedImage();
                // The category image source comes from the bound CategoryImage, while the size and
                // look come from the shared style.
                categoryImage.SetBinding(CachedImage.SourceProperty, "CategoryImage");
                categoryImage.Margin = new Thickness(1);
                categoryImage.Style = (Style)Resource("CategoryImageStyle");
                categoryLayout.Children.Add(categoryImage);

                var categoryNameLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    Margin = new Thickness(4, 0)
                };

                var parentCategoryLabel = new Label();
                parentCategoryLabel.SetBinding(Label.TextProperty, "ParentCategoryName");
                parentCategoryLabel.Style = (Style)Resource("SmallLabelStyle");
                parentCategoryLabel.Margin = new Thickness(0);
                parentCategoryLabel.VerticalOptions = LayoutOptions.Center;
                parentCategoryLabel.SetOnAppTheme<object>(Label.TextColorProperty, Resource("DimmedTextColor_Light"), Resource("DimmedTextColor_Dark"));
                // The parent line is hidden only when ParentCategoryName equals the empty string,
                // so the category name then stands alone in the block.
                var noParentTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("ParentCategoryName"), Value = "" };
                noParentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                parentCategoryLabel.Triggers.Add(noParentTrigger);
                categoryNameLayout.Children.Add(parentCategoryLabel);

                var categoryNameLabel = new Label();
                categoryNameLabel.SetBinding(Label.TextProperty, "CategoryName");
                categoryNameLabel.Style = (Style)Resource("NormalLabelStyle");
                categoryNameLabel.Margin = new Thickness(0);
                categoryNameLayout.Children.Add(categoryNameLabel);

                categoryLayout.Children.Add(categoryNameLayout);
                detailGrid.Children.Add(categoryLayout);

                // The loan block sits in the same cell as the category block (row 1, columns 1 to
                // 3). It starts hidden, and the trigger below shows it when RecurringType is Loan.
                var loanLayout = new StackLayout
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 1,
                    IsVisible = false
                };
                Grid.SetRow(loanLayout, 1);
                Grid.SetColumn(loanLayout, 1);
                Grid.SetColumnSpan(loanLayout, 3);
                var loanTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding("RecurringType"), Value = RecurringType.Loan };
                loanTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                loanLayout.Triggers.Add(loanTrigger);

                var loanIcon = new SvgCachedImage();
                // The loan icon is fixed rather than bound. The helper's result is cast to string
                // first, and the string is then converted to an ImageSource.
                loanIcon.Source = (ImageSource)(string)LoadImage("Items.loan");
                loanIcon.Margin = new Thickness(1);
                loanIcon.Style = (Style)Resource("CategoryImageStyle");
                loanLayout.Children.Add(loanIcon);

                var loanNameLabel = new Label();
                // Only the loan name is bound here, and the loan icon uses the same style as the
                // category image.
                loanNameLabel.SetBinding(Label.TextProperty, "LoanName");
                loanNameLabel.Style = (Style)Resource("NormalLabelStyle");
                loanNameLabel.Margin = new Thickness(0);
                loanLayout.Children.Add(loanNameLabel);

                detailGrid.Children.Add(loanLayout);

                var commentsLabel = new Label();
                Grid.SetRow(commentsLabel, 2);
                Grid.SetColumn(commentsLabel, 1);
                // The remarks cover columns 1 and 2 only, which leaves column 3 of the same row
                // for the amount.
                Grid.SetColumnSpan(commentsLabel, 2);
                commentsLabel.SetBinding(Label.TextProperty, "Remarks");
                commentsLabel.Margin = new Thickness(48, 0, 8, 0);
                commentsLabel.Style = (Style)Resource("RemarksLabelStyle");
                // The remarks label is hidden when IsRemarksEmpty matches "True", so empty remarks
                // take no space in the bottom row.
                var noRemarksTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsRemarksEmpty"), Value = "True" };
                noRemarksTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                commentsLabel.Triggers.Add(noRemarksTrigger);
                detailGrid.Children.Add(commentsLabel);

                var amountLabel = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetRow(amountLabel, 2);
                Grid.SetColumn(amountLabel, 3);
                // The estimated amount is formatted for display by the CurrencyConverter resource
                // and sits at the end of the last column.
                amountLabel.SetBinding(Label.TextProperty, new Binding("EstimatedAmount", converter: (IValueConverter)Resource("CurrencyConverter")));
                amountLabel.Style = (Style)Resource("AmountLabelStyle");
                amountLabel.VerticalOptions = LayoutOptions.Center;
                detailGrid.Children.Add(amountLabel);

                // The nesting order is detail grid into the frame grid's second column, the frame
                // grid as the frame content, then the frame into the root that is returned.
                frameGrid.Children.Add(detailGrid);
                frame.Content = frameGrid;
                root.Children.Add(frame);
                return root;
            }

            private static object Resource(string key)
            {
                // The method returns the stored value when the key is found. Otherwise it reads
                // the indexer, so a missing key surfaces from the resource dictionary itself
                // rather than as null.
                return Application.Current.Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
            }

            private static object LoadImage(string source)
            {
                // The image extension is used outside XAML by calling ProvideValue directly with a
                // null service provider, and the result is handed back as a plain object for the
                // caller to cast or pass to SetOnAppTheme.
                return ((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
            }
        }
    }
}
