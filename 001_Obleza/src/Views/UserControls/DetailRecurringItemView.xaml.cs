/*
 * Builds a list row for a recurring item in code. The row has indicator bars, an icon with
 * category or loan details, remarks, the estimated amount, and pay and exclude buttons. Most
 * bindings read the row's own binding context. The buttons' commands and visibility come from the
 * nearest ancestor whose binding context is an AccountDetailViewModel.
 */
using System;

using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.ViewModels.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    public partial class DetailRecurringItemView : ContentView
    {
        private StackLayout categoryLayout;
        private StackLayout categoryNameLayout;
        private Label categoryNameLabel;
        private StackLayout loanLayout;
        private Label commentsLabel;

        public DetailRecurringItemView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var rootGrid = new Grid { Margin = new Thickness(2) };

            var frame = new Frame { Style = (Style)Resource("ListFrameStyle") };
            SetThemeResource(frame, VisualElement.BackgroundColorProperty, "ReminderListFrameBackgroundColor_Light", "ReminderListFrameBackgroundColor_Dark");

            var contentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(0),
                ColumnSpacing = 0
            };

            // Indicator bars
            var indicatorLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Grid.SetColumn(indicatorLayout, 0);

            var typeBox = new BoxView { WidthRequest = 10 };
            typeBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TransactionType", converter: (IValueConverter)Resource("TransactionTypeToColorConverter")));
            indicatorLayout.Children.Add(typeBox);

            var syncBox = new BoxView { IsVisible = false, WidthRequest = 10, Margin = new Thickness(0) };
            SetThemeResource(syncBox, VisualElement.BackgroundColorProperty, "SyncColor_Light", "SyncColor_Dark");
            syncBox.Triggers.Add(VisibilityTrigger(typeof(BoxView), "IsSynced", "False", true));
            indicatorLayout.Children.Add(syncBox);

            var overdueBox = new BoxView { WidthRequest = 10, Margin = new Thickness(0) };
            SetThemeResource(overdueBox, VisualElement.BackgroundColorProperty, "OverdueColor_Light", "OverdueColor_Dark");
            overdueBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOverdue"));
            indicatorLayout.Children.Add(overdueBox);

            var shortfallBox = new BoxView { IsVisible = false, WidthRequest = 10, Margin = new Thickness(0) };
            SetThemeResource(shortfallBox, VisualElement.BackgroundColorProperty, "ShortfallColor_Light", "ShortfallColor_Dark");
            shortfallBox.Triggers.Add(VisibilityTrigger(typeof(BoxView), "IsEnoughBalance", "False", true));
            indicatorLayout.Children.Add(shortfallBox);

            contentGrid.Children.Add(indicatorLayout);

            // Details
            var detailGrid = new Grid
            {
                Margin = new Thickness(0),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(0),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            Grid.SetColumn(detailGrid, 1);

            var recurringImage = new SvgCachedImage { WidthRequest = 28, HeightRequest = 28, VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(recurringImage, 0);
            Grid.SetRowSpan(recurringImage, 2);
            recurringImage.SetOnAppTheme<ImageSource>(CachedImage.SourceProperty, Image("Items.recurring_light"), Image("Items.recurring_dark"));
            detailGrid.Children.Add(recurringImage);

            categoryLayout = new StackLayout
            {
                Margin = new Thickness(8, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1
            };
            Grid.SetRow(categoryLayout, 0);
            Grid.SetColumn(categoryLayout, 1);
            Grid.SetColumnSpan(categoryLayout, 2);
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.Transfer, false));
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.Loan, false));
            categoryLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "TransactionType", TransactionType.LoanAmortization, false));

            var categoryImage = new SvgCachedImage
            {
                Margin = new Thickness(1),
                WidthRequest = 40,
                HeightRequest = 40,
                Style = (Style)Resource("CategoryImageStyle")
            };
            categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
            categoryLayout.Children.Add(categoryImage);

            categoryNameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Margin = new Thickness(4, 0)
            };

            var parentCategoryLabel = new Label
            {
                Style = (Style)Resource("SmallLabelStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center
            };
            parentCategoryLabel.SetBinding(Label.TextProperty, new Binding("ParentCategoryName"));
            SetThemeResource(parentCategoryLabel, Label.TextColorProperty, "DimmedTextColor_Light", "DimmedTextColor_Dark");
            parentCategoryLabel.Triggers.Add(VisibilityTrigger(typeof(Label), "ParentCategoryName", "", false));
            categoryNameLayout.Children.Add(parentCategoryLabel);

            categoryNameLabel = new Label
            {
                Style = (Style)Resource("NormalLabelStyle"),
                Margin = new Thickness(0)
            };
            categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
            categoryNameLayout.Children.Add(categoryNameLabel);

            categoryLayout.Children.Add(categoryNameLayout);
            detailGrid.Children.Add(categoryLayout);

            loanLayout = new StackLayout
            {
                Margin = new Thickness(8, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1,
                IsVisible = false
            };
            Grid.SetRow(loanLayout, 0);
            Grid.SetColumn(loanLayout, 1);
            Grid.SetColumnSpan(loanLayout, 2);
            loanLayout.Triggers.Add(VisibilityTrigger(typeof(StackLayout), "RecurringType", RecurringType.Loan, true));

            var loanImage = new SvgCachedImage
            {
                Source = Image("Items.loan"),
                Margin = new Thickness(1),
                Style = (Style)Resource("CategoryImageStyle")
            };
            loanLayout.Children.Add(loanImage);

            var loanNameLabel = new Label
            {
                Style = (Style)Resource("NormalLabelStyle"),
                Margin = new Thickness(0)
            };
            loanNameLabel.SetBinding(Label.TextProperty, new Binding("LoanName"));
            loanLayout.Children.Add(loanNameLabel);

            detailGrid.Children.Add(loanLayout);

            commentsLabel = new Label
            {
                Margin = new Thickness(56, 0, 4, 2),
                Style = (Style)Resource("RemarksLabelStyle")
            };
            Grid.SetRow(commentsLabel, 1);
            Grid.SetColumn(commentsLabel, 1);
            Grid.SetColumnSpan(commentsLabel, 2);
            commentsLabel.SetBinding(Label.TextProperty, new Binding("Remarks"));
            commentsLabel.Triggers.Add(VisibilityTrigger(typeof(Label), "IsRemarksEmpty", "True", false));
            detailGrid.Children.Add(commentsLabel);

            var amountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)Resource("DimmedAmountLabelStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(amountLabel, 0);
            Grid.SetColumn(amountLabel, 3);
            Grid.SetRowSpan(amountLabel, 2);
            amountLabel.SetBinding(Label.TextProperty, new Binding("EstimatedAmount", converter: (IValueConverter)Resource("CurrencyConverter")));
            detailGrid.Children.Add(amountLabel);

            contentGrid.Children.Add(detailGrid);

            // Buttons
            var buttonLayout = new StackLayout
            {
                Margin = new Thickness(4),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(buttonLayout, 2);
            buttonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWindows", source: AccountDetailSource()));

            var payFrame = new Frame
            {
                Style = (Style)Resource("ListFrameButtonStyle"),
                BackgroundColor = (Color)Resource("PayColor")
            };
            var payTap = new TapGestureRecognizer();
            payTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PayCommand", source: AccountDetailSource()));
            payTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            payFrame.GestureRecognizers.Add(payTap);
            payFrame.Content = new SvgCachedImage
            {
                Source = Image("Buttons.pay"),
                Style = (Style)Resource("RoundButtonImageStyle")
            };
            buttonLayout.Children.Add(payFrame);

            var excludeFrame = new Frame { Style = (Style)Resource("ListFrameButtonStyle") };
            var excludeTap = new TapGestureRecognizer();
            excludeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ExcludeCommand", source: AccountDetailSource()));
            excludeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            excludeFrame.GestureRecognizers.Add(excludeTap);
            var excludeImage = new SvgCachedImage();
            excludeImage.SetOnAppTheme<ImageSource>(CachedImage.SourceProperty, Image("Buttons.delete_light"), Image("Buttons.delete_dark"));
            excludeImage.Style = (Style)Resource("RoundButtonImageStyle");
            excludeFrame.Content = excludeImage;
            buttonLayout.Children.Add(excludeFrame);

            contentGrid.Children.Add(buttonLayout);

            frame.Content = contentGrid;
            rootGrid.Children.Add(frame);
            Content = rootGrid;
        }

        private static object Resource(string key)
        {
            // Throws when the key is missing.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }

        private static ImageSource Image(string source)
        {
            return (ImageSource)(string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
        }

        /// <summary>
        /// Both keys are looked up at once, so a missing light or dark key throws while the row is
        /// built, even if that theme is never shown.
        /// </summary>
        private static void SetThemeResource(BindableObject target, BindableProperty property, string lightKey, string darkKey)
        {
            target.SetOnAppTheme<object>(property, Resource(lightKey), Resource(darkKey));
        }

        private static RelativeBindingSource AccountDetailSource()
        {
            return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccountDetailViewModel));
        }

        /// <summary>
        /// The element takes isVisible only while the path equals value and falls back to its own
        /// IsVisible otherwise. For example, syncBox starts hidden and shows only while IsSynced is
        /// False.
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
    }
}
