/*
 * Builds in code a promo card, hidden once the loans pack is bought, listing sample loans.
 */
using FFImageLoading.Svg.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obleza.Helpers;

namespace Obleza.Views.UserControls
{
    public partial class LoanSampleView : ContentView
    {
        private void InitializeComponent()
        {
            T GetResource<T>(string key) => Application.Current.Resources.TryGetValue(key, out var value) ? (T)value : default;

            string Translate(string key) =>
                (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

            ImageSource GetImage(string source) =>
                (ImageSource)new ImageSourceConverter().ConvertFromInvariantString((string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null));

            StackLayout CreateMessageRow(string key)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(new SvgCachedImage
                {
                    Source = GetImage("Buttons.default"),
                    WidthRequest = 20d,
                    HeightRequest = 20d,
                    Margin = new Thickness(16d, 2d, 2d, 2d)
                });
                row.Children.Add(new Label
                {
                    Text = Translate(key),
                    Style = GetResource<Style>("NormalLabelStyle")
                });
                return row;
            }

            Label CreateSmallLabel(string key) => new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate(key),
                Style = GetResource<Style>("SmallLabelStyle")
            };

            // Outer card, shown only while the loans pack has not been bought
            var rootFrame = new Frame
            {
                Style = GetResource<Style>("FloatingViewFrameStyle"),
                IsVisible = false
            };
            var notPurchasedTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsLoansPackPurchased"),
                Value = "False"
            };
            notPurchasedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            rootFrame.Triggers.Add(notPurchasedTrigger);

            var rootGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*")
            };

            // Header with title and buy button
            var headerGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto")
            };

            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("LoansPackString"),
                Style = GetResource<Style>("SectionTitleLabelStyle")
            };
            Grid.SetColumn(titleLabel, 0);
            headerGrid.Children.Add(titleLabel);

            var buyFrame = new Frame();
            Grid.SetColumn(buyFrame, 1);
            buyFrame.BackgroundColor = GetResource<Color>("CheckColor_Dark");
            buyFrame.Style = GetResource<Style>("ButtonFrameStyle");
            buyFrame.CornerRadius = 16f;
            buyFrame.Margin = new Thickness(0d, 16d, 16d, 0d);

            var buyTap = new TapGestureRecognizer();
            buyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("PurchaseLoansCommand"));
            buyFrame.GestureRecognizers.Add(buyTap);

            var buyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0d,
                Padding = new Thickness(0d)
            };

            var buyLabel = new Label
            {
                Text = Translate("BuyString"),
                Style = GetResource<Style>("SectionTitleLabelStyle"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d)
            };
            buyLayout.Children.Add(buyLabel);

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, new Binding("PackPrice"));
            priceLabel.Style = GetResource<Style>("SmallInfoLabelStyle");
            priceLabel.TextColor = Color.White;
            priceLabel.HorizontalOptions = LayoutOptions.Center;
            priceLabel.Margin = new Thickness(0d);
            var emptyPriceTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("PackPrice"),
                Value = ""
            };
            emptyPriceTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            priceLabel.Triggers.Add(emptyPriceTrigger);
            buyLayout.Children.Add(priceLabel);

            buyFrame.Content = buyLayout;
            headerGrid.Children.Add(buyFrame);
            rootGrid.Children.Add(headerGrid);

            // Scrollable body
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var bodyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16d, 4d)
            };

            bodyLayout.Children.Add(new Label
            {
                Text = Translate("LoanHeaderString"),
                Style = GetResource<Style>("NormalLabelStyle")
            });

            bodyLayout.Children.Add(CreateMessageRow("LoanMessage1String"));
            bodyLayout.Children.Add(CreateMessageRow("LoanMessage2String"));
            bodyLayout.Children.Add(CreateMessageRow("LoanMessage3String"));
            bodyLayout.Children.Add(CreateMessageRow("LoanMessage4String"));

            bodyLayout.Children.Add(new Label
            {
                Text = Translate("SampleDataString"),
                Style = GetResource<Style>("InfoLabelStyle")
            });

            // Column headers for the sample loans
            var columnsGrid = new Grid
            {
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("20,*,*"),
                Padding = new Thickness(0d),
                Margin = new Thickness(2d)
            };

            var datesLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(datesLayout, 0);
            Grid.SetColumn(datesLayout, 1);
            datesLayout.Children.Add(CreateSmallLabel("StartDateString"));
            datesLayout.Children.Add(CreateSmallLabel("NextPaymentString"));
            datesLayout.Children.Add(CreateSmallLabel("PaidToDateString"));
            columnsGrid.Children.Add(datesLayout);

            var firstSeparator = new BoxView();
            Grid.SetRow(firstSeparator, 1);
            Grid.SetColumn(firstSeparator, 1);
            firstSeparator.Style = GetResource<Style>("TitleSeparatorStyle");
            columnsGrid.Children.Add(firstSeparator);

            var amountsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0d
            };
            Grid.SetRow(amountsLayout, 0);
            Grid.SetColumn(amountsLayout, 2);
            amountsLayout.Children.Add(CreateSmallLabel("AmountString"));
            amountsLayout.Children.Add(CreateSmallLabel("RateString"));
            amountsLayout.Children.Add(CreateSmallLabel("EstimatedPaymentString"));
            amountsLayout.Children.Add(CreateSmallLabel("FrequencyString"));
            amountsLayout.Children.Add(CreateSmallLabel("EstimatedPendingAmountString"));
            columnsGrid.Children.Add(amountsLayout);

            var secondSeparator = new BoxView();
            Grid.SetRow(secondSeparator, 1);
            Grid.SetColumn(secondSeparator, 2);
            secondSeparator.Style = GetResource<Style>("TitleSeparatorStyle");
            columnsGrid.Children.Add(secondSeparator);

            var swipeHintLabel = new Label();
            Grid.SetRow(swipeHintLabel, 2);
            Grid.SetColumnSpan(swipeHintLabel, 3);
            swipeHintLabel.Text = Translate("SwipeLeftForActionsString");
            swipeHintLabel.Style = GetResource<Style>("SmallInfoLabelStyle");
            swipeHintLabel.IsVisible = false;
            var swipeHintTrigger = new MultiTrigger(typeof(Label));
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsWindows"), Value = "False" });
            swipeHintTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsItemsEmpty"), Value = "False" });
            swipeHintTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            swipeHintLabel.Triggers.Add(swipeHintTrigger);
            columnsGrid.Children.Add(swipeHintLabel);

            bodyLayout.Children.Add(columnsGrid);

            // Sample loans list
            var sampleLoansLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16d, 4d)
            };
            sampleLoansLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("SampleLoans"));
            sampleLoansLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

            var templateLoader = new SampleLoanTemplate();
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, sampleLoansLayout, bodyLayout, scrollView, rootGrid, rootFrame, this };
            templateLoader.root = this;
            BindableLayout.SetItemTemplate(sampleLoansLayout, itemTemplate);
            bodyLayout.Children.Add(sampleLoansLayout);

            scrollView.Content = bodyLayout;
            rootGrid.Children.Add(scrollView);
            rootFrame.Content = rootGrid;
            Content = rootFrame;
        }
    }
}
