/*
 * This code builds, in C#, the row shown for each budget on the budgets page. Each row is a
 * SwipeView with edit and delete swipe actions, wrapped around a framed four-column grid. The
 * columns hold a sync marker, the category image and names, the amount with its frequency, and
 * inline edit and delete buttons. Commands bind to the page's view model through ancestor
 * bindings, and the row's item is the command parameter. FindResource supplies each style, color
 * and converter, and SetOnAppTheme picks the light or dark value.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.ItemManagement;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class BudgetsPage
    {
        private sealed partial class BudgetItemTemplate
        {
            /// <summary>
            /// Each call builds a fresh tree and returns its SwipeView root. Rows share only the
            /// resource objects they look up.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var swipeView = new SwipeView();
                // With Drag mode, the swipe items slide in together with the row content on
                // Android.
                swipeView.SetValue(
                    Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView.SwipeTransitionModeProperty,
                    Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode.Drag);
                swipeView.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("PageBackground_Light"), FindResource("PageBackground_Dark"));

                // The item has no text, so only the icon on the edit color shows.
                var editItem = new SwipeItem
                {
                    Text = "",
                    BackgroundColor = (Color)FindResource("EditColor"),
                    IconImageSource = "edit_light.png"
                };
                // The command is EditCommand on the nearest ancestor whose BindingContext is a
                // BudgetsViewModel. The parameter "." is the row's own budget item.
                editItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("EditCommand", typeof(BudgetsViewModel)));
                editItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                var deleteItem = new SwipeItem
                {
                    Text = "",
                    BackgroundColor = (Color)FindResource("DeleteColor"),
                    IsDestructive = true,
                    IconImageSource = "delete_light.png"
                };
                deleteItem.SetBinding(MenuItem.CommandProperty, AncestorBinding("DeleteCommand", typeof(BudgetsViewModel)));
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

                // RightItems appear when the row is swiped toward the left.
                swipeView.RightItems = new SwipeItems { editItem, deleteItem };

                var outerGrid = new Grid { Margin = new Thickness(2) };
                var frame = new Frame { Style = (Style)FindResource("ListFrameStyle") };
                // Column 0 is a fixed 12-unit strip for the sync marker, column 1 takes the
                // remaining width for the category, and columns 2 and 3 size to the amount and the
                // buttons.
                var contentGrid = new Grid
                {
                    ColumnSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 12 },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                // The marker starts hidden, and the trigger shows it only while the bound IsSynced
                // value matches "False".
                var syncIndicator = new BoxView { IsVisible = false };
                Grid.SetColumn(syncIndicator, 0);
                syncIndicator.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("SyncColor_Light"), FindResource("SyncColor_Dark"));
                syncIndicator.Triggers.Add(new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("IsSynced"),
                    Value = "False",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
                });
                contentGrid.Children.Add(syncIndicator);

                var categoryLayout = new StackLayout
                {
                    StyleId = "categoryLayout",
                    Margin = new Thickness(4, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 1
                };
                Grid.SetColumn(categoryLayout, 1);

                // An 8-unit margin on each side of the 30 by 30 image gives 46 units of width in
                // the row.
                var categoryImage = new SvgCachedImage
                {
                    Margin = new Thickness(8),
                    WidthRequest = 30,
                    HeightRequest = 30
                };
                categoryImage.SetBinding(CachedImage.SourceProperty, new Binding("CategoryImage"));
                categoryLayout.Children.Add(categoryImage);

                var categoryNameLayout = new StackLayout
                {
                    StyleId = "categoryNameLayout",
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    Margin = new Thickness(4, 0)
                };

                var parentCategoryLabel = new Label
                {
                    Style = (Style)FindResource("SmallLabelStyle"),
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                parentCategoryLabel.SetBinding(Label.TextProperty, new Binding("ParentCategoryName"));
                parentCategoryLabel.SetOnAppTheme(Label.TextColorProperty, FindResource("DimmedTextColor_Light"), FindResource("DimmedTextColor_Dark"));
                // When the parent category name is the empty string, the label is hidden and the
                // category name stands alone.
                parentCategoryLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("ParentCategoryName"),
                    Value = "",
                    Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
                });
                categoryNameLayout.Children.Add(parentCategoryLabel);

                var categoryNameLabel = new Label
                {
                    StyleId = "categoryNameLabel",
                    Style = (Style)FindResource("NormalLabelStyle"),
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start
                };
                categoryNameLabel.SetBinding(Label.TextProperty, new Binding("CategoryName"));
                categoryNameLayout.Children.Add(categoryNameLabel);

                categoryLayout.Children.Add(categoryNameLayout);
                contentGrid.Children.Add(categoryLayout);

                var amountLayout = new StackLayout
                {
                    Margin = new Thickness(16, 4),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(amountLayout, 2);

                var amountLabel = new Label
                {
                    Style = (Style)FindResource("NormalLabelStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                // The converter formats the amount as currency. The frequency label below uses
                // EnumConverter on the Frequency value in the same way.
                amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", converter: (IValueConverter)FindResource("CurrencyConverter")));
                amountLayout.Children.Add(amountLabel);

                var frequencyLabel = new Label
                {
                    Style = (Style)FindResource("SmallInfoLabelStyle"),
                    HorizontalOptions = LayoutOptions.End
                };
                frequencyLabel.SetBinding(Label.TextProperty, new Binding("Frequency", converter: (IValueConverter)FindResource("EnumConverter")));
                amountLayout.Children.Add(frequencyLabel);

                contentGrid.Children.Add(amountLayout);

                // EndAndExpand pushes the buttons to the right edge of their Auto column.
                var buttonsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetColumn(buttonsLayout, 3);
                // The inline buttons show only when the view model's IsWindows is true. Elsewhere,
                // the swipe items are the way to edit or delete a row.
                buttonsLayout.SetBinding(VisualElement.IsVisibleProperty, AncestorBinding("IsWindows", typeof(BudgetsViewModel)));

                buttonsLayout.Children.Add(CreateButton("EditCommand", "Buttons.edit_light", "Buttons.edit_dark"));
                buttonsLayout.Children.Add(CreateButton("DeleteCommand", "Buttons.delete_light", "Buttons.delete_dark"));

                contentGrid.Children.Add(buttonsLayout);

                frame.Content = contentGrid;
                outerGrid.Children.Add(frame);
                swipeView.Content = outerGrid;
                return swipeView;
            }

            /// <summary>
            /// This returns a framed round button whose tap runs the named command with the row's
            /// item. The light and dark icons switch with the app theme. Its ancestor binding looks
            /// for an ItemsViewModelBase, not the BudgetsViewModel used by the swipe items.
            /// </summary>
            private Frame CreateButton(string commandPath, string lightImage, string darkImage)
            {
                var buttonFrame = new Frame { Style = (Style)FindResource("ListFrameButtonStyle") };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding(commandPath, typeof(ItemsViewModelBase)));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                buttonFrame.GestureRecognizers.Add(tapGesture);

                var buttonImage = new SvgCachedImage();
                buttonImage.SetOnAppTheme(CachedImage.SourceProperty, LoadImage(lightImage), LoadImage(darkImage));
                buttonImage.Style = (Style)FindResource("RoundButtonImageStyle");

                buttonFrame.Content = buttonImage;
                return buttonFrame;
            }

            /// <summary>
            /// The binding walks up the visual tree to the first ancestor whose BindingContext is
            /// of ancestorType, and resolves path against that context.
            /// </summary>
            private static Binding AncestorBinding(string path, Type ancestorType)
            {
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, ancestorType));
            }

            /// <summary>
            /// This turns a key such as "Buttons.edit_light" into an image source by calling the
            /// ImageExtension markup extension directly, with no service provider.
            /// </summary>
            private static object LoadImage(string source)
            {
                return ((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null);
            }

            private object FindResource(string key)
            {
                // The first element in parentValues whose own Resources contain the key wins, so a
                // nearer definition hides the application one.
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                // Falls back to the application dictionary and its merged dictionaries; a key that
                // exists nowhere gives null, so every key used in this template must be defined
                // somewhere.
                Application.Current.Resources.TryGetValue(key, out object applicationValue);
                return applicationValue;
            }
        }
    }
}
