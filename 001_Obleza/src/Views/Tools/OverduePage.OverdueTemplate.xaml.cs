/*
 * Builds in code the view for one overdue item of the page's list: a SwipeView whose swipe actions
 * and tap buttons pay or exclude the item, wrapping a framed grid with a type colour bar, category
 * or loan details, remarks and amount. Values shown come from the item's own binding context.
 * Commands are bound to the nearest ancestor whose binding context is an OverdueViewModel, and the
 * item itself is passed as the parameter. Small helpers look up resources in the page and then the
 * application, turn image keys into ImageSource values, build those ancestor bindings and
 * visibility DataTriggers, and register element names in the item's NameScope.
 */
using System;
using Xamarin.Forms;

using Obleza.ViewModels.Tools;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Obleza.Contracts.Enums;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.Tools
{
    public partial class OverduePage : Helpers.InitializableContentPage
    {
        /// <summary>
        /// Returns a new tree on each call, so every item gets its own elements and its own
        /// NameScope, and names registered for one item cannot clash with another's.
        /// </summary>
        private View CreateOverdueItemView()
        {
            var swipeView = new SwipeView();
            var nameScope = new NameScope();
            // The scope is attached to the root before anything is built, and the names are
            // registered into it at the end of the method.
            NameScope.SetNameScope(swipeView, nameScope);

            swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);
            // The background switches between the light and dark resources as the app theme
            // changes, rather than being fixed when the view is created.
            swipeView.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("PageBackground_Light"), FindResource("PageBackground_Dark"));

            var payItem = new SwipeItem();
            // The command comes from the page's view model through the ancestor binding. The
            // parameter binding "." passes the overdue item itself, so one command can serve every
            // row.
            payItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("PayCommand"));
            payItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            payItem.Text = "";
            payItem.BackgroundColor = (Color)FindResource("PayColor");
            payItem.IconImageSource = "pay_16.png";

            var excludeItem = new SwipeItem();
            excludeItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("ExcludeCommand"));
            excludeItem.Text = "";
            excludeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            excludeItem.BackgroundColor = Color.Red;
            excludeItem.IsDestructive = true;
            excludeItem.IconImageSource = "delete.png";

            swipeView.RightItems = new SwipeItems { payItem, excludeItem };

            var outerGrid = new Grid { Margin = new Thickness(2) };

            var frame = new Frame { Style = (Style)FindResource("ListFrameStyle") };
            frame.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("ReminderListFrameBackgroundColor_Light"), FindResource("ReminderListFrameBackgroundColor_Dark"));

            // Three columns: a fixed 10-unit strip for the transaction type colour, the details
            // taking the remaining width, and the tap buttons sized to their content.
            var contentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 10 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(0)
            };

            var typeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            Grid.SetColumn(typeLayout, 0);

            var typeBox = new BoxView();
            // The converter maps the item's TransactionType to the colour of this 10-wide bar,
            // which fills column 0.
            typeBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));
            typeBox.WidthRequest = 10;
            typeLayout.Children.Add(typeBox);
            contentGrid.Children.Add(typeLayout);

            var detailsGrid = new Grid
            {
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetColumn(detailsGrid, 1);

            var categoryLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1
            };
            Grid.SetRow(categoryLayout, 0);
            Grid.SetColumn(categoryLayout, 0);
            // Each trigger hides the category block while TransactionType equals its value, so it
            // is hidden for Transfer, Loan and LoanAmortization. When the value changes, the
            // DataTrigger's setter is undone and the block shows again.
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.Transfer, false));
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.Loan, false));
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.LoanAmortization, false));

            var categoryImage = new SvgCachedImage();
            categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
            categoryImage.Margin = new Thickness(1);
            categoryImage.Style = (Style)FindResource("CategoryImageStyle");
            categoryLayout.Children.Add(categoryImage);

            var categoryNameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Margin = new Thickness(4, 0)
            };

            var parentCategoryLabel = new Label();
            parentCategoryLabel.SetBinding(Label.TextProperty, new Binding("ParentCategoryName"));
            parentCategoryLabel.Style = (Style)FindResource("SmallLabelStyle");
            parentCategoryLabel.Margin = new Thickness(0);
            parentCategoryLabel.VerticalOptions = LayoutOptions.Center;
            parentCategoryLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("DimmedTextColor_Light"), FindResource("DimmedTextColor_Dark"));
            parentCategoryLabel.Triggers.Add(VisibilityTrigger(typeof(Label), "ParentCategoryName", "", false));
            categoryNameLayout.Children.Add(parentCategoryLabel);

            var categoryNameLabel = new Label();
            categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
            categoryNameLabel.Style = (Style)FindResource("NormalLabelStyle");
            categoryNameLabel.Margin = new Thickness(0);
            categoryNameLayout.Children.Add(categoryNameLabel);

            categoryLayout.Children.Add(categoryNameLayout);
            detailsGrid.Children.Add(categoryLayout);

            // Shares row 0, column 0 with the category block. It starts hidden and is shown only
            // by its trigger below.
            var loanLayout = new StackLayout
            {
                Margin = new Thickness(16, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1,
                IsVisible = false
            };
            Grid.SetRow(loanLayout, 0);
            Grid.SetColumn(loanLayout, 0);
            // Shows the loan block while RecurringType equals Loan. For any other value it keeps
            // its initial IsVisible of false.
            loanLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "RecurringType", RecurringType.Loan, true));

            var loanImage = new SvgCachedImage
            {
                Source = GetImage("Items.loan"),
                Margin = new Thickness(1),
                Style = (Style)FindResource("CategoryImageStyle")
            };
            loanLayout.Children.Add(loanImage);

            var loanNameLabel = new Label();
            loanNameLabel.SetBinding(Label.TextProperty, new Binding("LoanName"));
            loanNameLabel.Style = (Style)FindResource("NormalLabelStyle");
            loanNameLabel.Margin = new Thickness(0);
            loanLayout.Children.Add(loanNameLabel);
            detailsGrid.Children.Add(loanLayout);

            var commentsLabel = new Label();
            Grid.SetRow(commentsLabel, 1);
            Grid.SetColumn(commentsLabel, 0);
            commentsLabel.SetBinding(Label.TextProperty, new Binding("Remarks"));
            commentsLabel.Margin = new Thickness(56, 0, 8, 0);
            commentsLabel.Style = (Style)FindResource("RemarksLabelStyle");
            // Hides the remarks line while IsRemarksEmpty matches the given value, leaving the
            // label visible otherwise.
            commentsLabel.Triggers.Add(VisibilityTrigger(typeof(Label), "IsRemarksEmpty", "True", false));
            detailsGrid.Children.Add(commentsLabel);

            var amountLabel = new Label();
            Grid.SetRow(amountLabel, 0);
            // Spanning both rows keeps the amount vertically centred against the category line and
            // the remarks line together.
            Grid.SetRowSpan(amountLabel, 2);
            Grid.SetColumn(amountLabel, 1);
            amountLabel.HorizontalOptions = LayoutOptions.End;
            amountLabel.SetBinding(Label.TextProperty, new Binding("EstimatedAmount", converter: (IValueConverter)FindResource("CurrencyConverter")));
            amountLabel.Style = (Style)FindResource("AmountLabelStyle");
            amountLabel.VerticalOptions = LayoutOptions.Center;
            detailsGrid.Children.Add(amountLabel);

            contentGrid.Children.Add(detailsGrid);

            var buttonsLayout = new StackLayout
            {
                Margin = new Thickness(4),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(buttonsLayout, 2);
            // The tap buttons appear only when the view model's IsWindows is true. The swipe items
            // above exist in every case.
            buttonsLayout.SetBinding(VisualElement.IsVisibleProperty, AncestorBinding("IsWindows"));

            var payFrame = new Frame
            {
                Style = (Style)FindResource("ListFrameButtonStyle"),
                BackgroundColor = (Color)FindResource("PayColor")
            };
            var payTap = new TapGestureRecognizer();
            // Same command and parameter pattern as the swipe items, so tapping a button and
            // swiping run the same view model command on the same item.
            payTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("PayCommand"));
            payTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            payFrame.GestureRecognizers.Add(payTap);
            payFrame.Content = new SvgCachedImage
            {
                Source = GetImage("Buttons.pay"),
                Style = (Style)FindResource("RoundButtonImageStyle")
            };
            buttonsLayout.Children.Add(payFrame);

            var excludeFrame = new Frame { Style = (Style)FindResource("ListFrameButtonStyle") };
            var excludeTap = new TapGestureRecognizer();
            excludeTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("ExcludeCommand"));
            excludeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            excludeFrame.GestureRecognizers.Add(excludeTap);
            var excludeImage = new SvgCachedImage();
            // The delete icon follows the app theme, taking the light or dark image source.
            excludeImage.SetOnAppTheme(CachedImage.SourceProperty, GetImage("Buttons.delete_light"), GetImage("Buttons.delete_dark"));
            excludeImage.Style = (Style)FindResource("RoundButtonImageStyle");
            excludeFrame.Content = excludeImage;
            buttonsLayout.Children.Add(excludeFrame);

            contentGrid.Children.Add(buttonsLayout);

            frame.Content = contentGrid;
            outerGrid.Children.Add(frame);
            swipeView.Content = outerGrid;

            // Only these five elements get names in the item's scope. Everything else stays
            // unnamed.
            RegisterName(nameScope, "categoryLayout", categoryLayout);
            RegisterName(nameScope, "categoryNameLayout", categoryNameLayout);
            RegisterName(nameScope, "categoryNameLabel", categoryNameLabel);
            RegisterName(nameScope, "loanLayout", loanLayout);
            RegisterName(nameScope, "commentsLabel", commentsLabel);

            return swipeView;
        }

        /// <summary>
        /// Looks in the page's own Resources first, then in the application's resources. If the key
        /// is in neither, it falls through to the application dictionary's indexer, which raises an
        /// error for a missing key instead of returning null. Callers cast the result directly, so
        /// a value of the wrong type also fails at the call site.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value) || Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Runs the project's ImageExtension with no service provider. Its result is cast to string
        /// and then turned into an ImageSource through ImageSource's implicit conversion from
        /// string. This works only while the extension returns a string.
        /// </summary>
        private static ImageSource GetImage(string source)
        {
            return (ImageSource)(string)((IMarkupExtension)new Helpers.ImageExtension { Source = source }).ProvideValue(null);
        }

        /// <summary>
        /// FindAncestorBindingContext walks up the visual tree to the first ancestor whose
        /// BindingContext is an OverdueViewModel. This lets elements inside an item, whose own
        /// context is the item, reach page-level members such as PayCommand, ExcludeCommand and
        /// IsWindows.
        /// </summary>
        private static Binding AncestorBinding(string path)
        {
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(OverdueViewModel)));
        }

        /// <summary>
        /// The trigger binds to path on the element's own binding context and applies IsVisible =
        /// isVisible only while the bound value equals value. When it stops matching, the property
        /// returns to the value it had before, such as the false set on the loan block.
        /// </summary>
        private static DataTrigger VisibilityTrigger(Type targetType, string path, object value, bool isVisible)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        /// <summary>
        /// Registers the element in the given scope, then sets StyleId to the same name only when
        /// StyleId is still null, so a StyleId already given to the element is kept. Registering
        /// the same name twice in one scope is left to NameScope.RegisterName.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }
	}
}
