/*
 * Builds in code the list template for each budget entry on the summary page. Each entry is a
 * tappable framed card with three rows: a header with the category icon, name and available
 * amount, then a progress bar, then a footer with spent of total and the current period. Every
 * shown value is bound to the item's binding context, so the template keeps no state of its own.
 * Taps are passed up to the SummaryViewModel's command. Styles, colors and converters are fetched
 * by key through GetResource.
 */
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Tabs;
using Obleza.Helpers;
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Syncfusion.XForms.ProgressBar;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    public partial class SummaryPage : InitializableContentPage
    {
        private DataTemplate CreateBudgetItemTemplate()
        {
            // The factory lambda runs once for each card the list creates, so every card gets its
            // own controls and gesture recognizer. A view can have only one parent, so these
            // instances cannot be shared between cards.
            return new DataTemplate(() =>
            {
                Frame frame = new Frame
                {
                    Style = GetResource<Style>("ListFrameStyle"),
                    Margin = new Thickness(4)
                };

                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                // The command belongs to the page's view model, not to the budget item. The
                // binding therefore climbs the visual tree to the nearest ancestor whose
                // BindingContext is a SummaryViewModel. A plain path would look for the command on
                // the item itself.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("NavigateToBudgetDetailCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SummaryViewModel))));
                // The path "." binds to the binding context itself, so the command receives the
                // whole budget item that was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGesture);

                Grid mainGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                // The Star column takes whatever width remains for the category. The Auto column
                // sizes to the amount text, which keeps the amount on the right edge.
                Grid headerGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                Grid.SetRow(headerGrid, 0);

                StackLayout categoryLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(8, 4, 8, 0)
                };
                Grid.SetColumn(categoryLayout, 0);

                SvgCachedImage categoryImage = new SvgCachedImage
                {
                    WidthRequest = 32,
                    HeightRequest = 32
                };
                categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
                categoryLayout.Children.Add(categoryImage);

                Label categoryNameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = GetResource<Style>("NormalLabelColorStyle")
                };
                categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
                categoryLayout.Children.Add(categoryNameLabel);

                headerGrid.Children.Add(categoryLayout);

                Label availableLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 8, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                Grid.SetColumn(availableLabel, 1);
                // Text and color both come from CurrentAvailable, each through its own converter.
                // A change to that one value updates both the formatted amount and its color.
                availableLabel.SetBinding(Label.TextProperty,
                    new Binding("CurrentAvailable", converter: GetResource<IValueConverter>("CurrencyConverter")));
                availableLabel.SetBinding(Label.TextColorProperty,
                    new Binding("CurrentAvailable", converter: GetResource<IValueConverter>("BalanceToColorConverter")));
                headerGrid.Children.Add(availableLabel);

                mainGrid.Children.Add(headerGrid);

                // HeightRequest matches TrackHeight, so the bar's layout height equals the track
                // that is drawn.
                SfLinearProgressBar progressBar = new SfLinearProgressBar
                {
                    Margin = new Thickness(8, 0),
                    AnimationDuration = 400,
                    CornerRadius = 2,
                    HeightRequest = 10,
                    TrackHeight = 10
                };
                Grid.SetRow(progressBar, 1);
                progressBar.SetBinding(ProgressBarBase.ProgressProperty, new Binding("Progress"));
                // Progress is bound twice: once as the fill value and once through
                // ProgressToColorConverter to pick the fill color.
                progressBar.SetBinding(ProgressBarBase.ProgressColorProperty,
                    new Binding("Progress", converter: GetResource<IValueConverter>("ProgressToColorConverter")));
                // The track color follows the app theme, switching between the light and dark
                // resources. If a key is missing, GetResource returns the default Color.
                progressBar.SetOnAppTheme(ProgressBarBase.TrackColorProperty,
                    GetResource<Color>("ControlBackgroundColor_Light"),
                    GetResource<Color>("ControlBackgroundColor_Dark"));
                mainGrid.Children.Add(progressBar);

                Grid footerGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                Grid.SetRow(footerGrid, 2);

                // The footer reads as expense, separator, total. For example, CurrentExpense 120
                // and Amount 300 show the converted 120, the "OfString" text, then the converted
                // 300.
                StackLayout amountLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Label expenseLabel = new Label
                {
                    Style = GetResource<Style>("NormalLabelStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(8, 0, 0, 4),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                expenseLabel.SetBinding(Label.TextProperty,
                    new Binding("CurrentExpense", converter: GetResource<IValueConverter>("CurrencyConverter")));
                amountLayout.Children.Add(expenseLabel);

                // The separator is translated once, when each card is built, rather than bound.
                // ProvideValue is called with a null service provider.
                Label ofLabel = new Label
                {
                    Text = (string)new TranslateExtension { Text = "OfString" }.ProvideValue(null),
                    Style = GetResource<Style>("NormalLabelStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2, 0, 2, 4),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                amountLayout.Children.Add(ofLabel);

                Label amountLabel = new Label
                {
                    Style = GetResource<Style>("NormalLabelStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 4),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                amountLabel.SetBinding(Label.TextProperty,
                    new Binding("Amount", converter: GetResource<IValueConverter>("CurrencyConverter")));
                amountLayout.Children.Add(amountLabel);

                footerGrid.Children.Add(amountLayout);

                // The period label sits in the Auto column, mirroring the available amount in the
                // header.
                Label periodLabel = new Label
                {
                    Style = GetResource<Style>("NormalLabelStyle"),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 8, 4)
                };
                Grid.SetColumn(periodLabel, 1);
                periodLabel.SetBinding(Label.TextProperty, new Binding("CurrentPeriod"));
                footerGrid.Children.Add(periodLabel);

                mainGrid.Children.Add(footerGrid);

                // The frame holds the single grid built above, which is why the tap recognizer on
                // the frame covers the whole card.
                frame.Content = mainGrid;
                return frame;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a key defined in both
        /// resolves to the page's value. A key found in neither gives default(T): null for a Style
        /// or converter, which leaves that style unset or the binding unconverted. A stored value
        /// of another type makes the cast throw.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }
    }
}
