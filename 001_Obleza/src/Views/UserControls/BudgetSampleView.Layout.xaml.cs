/*
 * Builds the budgets-pack sample card in code, as a hidden frame that a trigger shows only while
 * the bound IsBudgetsPackPurchased value is False. The header binds its price text to PackPrice
 * and its tap to PurchaseBudgetsCommand. Two lists render SampleBudgets through separate item
 * templates. Translate, LoadImage and GetResource supply the localized strings, icons and shared
 * resources.
 */
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Obleza.Views.UserControls
{
    public partial class BudgetSampleView : ContentView
    {
        private void InitializeComponent()
        {
            var rootFrame = new Frame
            {
                Style = GetResource<Style>("FloatingViewFrameStyle"),
                IsVisible = false
            };
            var notPurchasedTrigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsBudgetsPackPurchased"),
                Value = "False"
            };
            notPurchasedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            rootFrame.Triggers.Add(notPurchasedTrigger);

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("BudgetsPackString"),
                Style = GetResource<Style>("SectionTitleLabelStyle")
            };
            Grid.SetColumn(titleLabel, 0);
            headerGrid.Children.Add(titleLabel);

            var buyStack = new StackLayout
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
            buyStack.Children.Add(buyLabel);

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, "PackPrice");
            priceLabel.Style = GetResource<Style>("SmallInfoLabelStyle");
            priceLabel.TextColor = Color.White;
            priceLabel.HorizontalOptions = LayoutOptions.Center;
            priceLabel.Margin = new Thickness(0d);
            var noPriceTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("PackPrice"),
                Value = ""
            };
            noPriceTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            priceLabel.Triggers.Add(noPriceTrigger);
            buyStack.Children.Add(priceLabel);

            var buyFrame = new Frame
            {
                BackgroundColor = GetResource<Color>("CheckColor_Dark"),
                Style = GetResource<Style>("ButtonFrameStyle"),
                CornerRadius = 16f,
                Margin = new Thickness(0d, 16d, 16d, 0d),
                Content = buyStack
            };
            Grid.SetColumn(buyFrame, 1);
            var purchaseTap = new TapGestureRecognizer();
            purchaseTap.SetBinding(TapGestureRecognizer.CommandProperty, "PurchaseBudgetsCommand");
            buyFrame.GestureRecognizers.Add(purchaseTap);
            headerGrid.Children.Add(buyFrame);

            mainGrid.Children.Add(headerGrid);

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(16d, 4d)
            };

            contentStack.Children.Add(new Label
            {
                Text = Translate("BudgetHeaderString"),
                Style = GetResource<Style>("NormalLabelStyle")
            });

            contentStack.Children.Add(CreateMessageRow("BudgetMessage1String"));
            contentStack.Children.Add(CreateMessageRow("BudgetMessage2String"));
            contentStack.Children.Add(CreateMessageRow("BudgetMessage3String"));
            contentStack.Children.Add(CreateMessageRow("BudgetMessage4String"));

            contentStack.Children.Add(new Label
            {
                Text = Translate("ManageBudgetsString"),
                Style = GetResource<Style>("SectionTitleLabelStyle"),
                Margin = new Thickness(8d, 16d, 8d, 0d)
            });
            contentStack.Children.Add(new Label
            {
                Text = Translate("SampleDataString"),
                Style = GetResource<Style>("InfoLabelStyle")
            });

            var manageBudgetsList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(4d, 4d)
            };
            manageBudgetsList.SetBinding(BindableLayout.ItemsSourceProperty, "SampleBudgets");
            manageBudgetsList.HorizontalOptions = LayoutOptions.FillAndExpand;
            BindableLayout.SetItemTemplate(manageBudgetsList, new DataTemplate(LoadManageBudgetTemplate));
            contentStack.Children.Add(manageBudgetsList);

            contentStack.Children.Add(new Label
            {
                Text = Translate("VisualizeBudgetsString"),
                Style = GetResource<Style>("SectionTitleLabelStyle"),
                Margin = new Thickness(8d, 16d, 8d, 0d)
            });
            contentStack.Children.Add(new Label
            {
                Text = Translate("SampleDataString"),
                Style = GetResource<Style>("InfoLabelStyle")
            });

            var visualizeBudgetsList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(4d, 4d)
            };
            visualizeBudgetsList.SetBinding(BindableLayout.ItemsSourceProperty, "SampleBudgets");
            visualizeBudgetsList.HorizontalOptions = LayoutOptions.FillAndExpand;
            BindableLayout.SetItemTemplate(visualizeBudgetsList, new DataTemplate(LoadVisualizeBudgetTemplate));
            contentStack.Children.Add(visualizeBudgetsList);

            var scrollView = new ScrollView { Content = contentStack };
            Grid.SetRow(scrollView, 1);
            mainGrid.Children.Add(scrollView);

            rootFrame.Content = mainGrid;
            Content = rootFrame;
        }

        private static StackLayout CreateMessageRow(string textKey)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(new SvgCachedImage
            {
                Source = LoadImage("Buttons.default"),
                WidthRequest = 20d,
                HeightRequest = 20d,
                Margin = new Thickness(16d, 2d, 2d, 2d)
            });
            row.Children.Add(new Label
            {
                Text = Translate(textKey),
                Style = GetResource<Style>("NormalLabelStyle")
            });
            return row;
        }

        private static string Translate(string key)
        {
            // Invokes the markup extension directly with no service provider, outside XAML
            // parsing.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ImageSource LoadImage(string source)
        {
            return (ImageSource)new ImageSourceConverter().ConvertFromInvariantString((string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null));
        }

        /// <summary>
        /// Looks in the application dictionary and its merged dictionaries. Throws
        /// InvalidCastException when the resource has another type.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            // A missing key leaves value null, so reference types return null and value types such
            // as Color throw on the unboxing cast.
            Application.Current.Resources.TryGetValue(key, out object value);
            return (T)value;
        }
    }
}
