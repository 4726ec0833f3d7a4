/*
 * Builds in code one row that pairs a category read from an imported file with the app category it
 * is mapped to, plus a button that adds a new category. FindResource supplies the styles,
 * converters and theme colors, looking in the page's own resources before the application's.
 * Labels, colors and triggers bind to properties of whatever BindingContext the returned root
 * receives. Both tap commands come from the nearest ancestor context of type ImportDataViewModel
 * and get that same row context as their parameter. CategoryErrors decides whether the type strip
 * or the select prompt shows in the mapped field.
 */
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Obleza.Helpers;
using Obleza.Helpers.Import;
using Obleza.ViewModels.Tools;
using Obleza.ViewModels.DataDisplay;
using FFImageLoading.Svg.Forms;
using Obleza.Contracts.Enums;

namespace Obleza.Views.Tools
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImportDataPage : InitializableContentPage
    {
        /// <summary>
        /// Resolves a resource key by checking the page dictionary first, so a page-level entry
        /// overrides an application-level one with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            // Because && binds tighter than ||, a null page dictionary skips straight to the
            // application lookup instead of failing on Resources.
            if (Resources != null && Resources.TryGetValue(key, out var value) || Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached only when neither TryGetValue found the key, so the application dictionary's
            // indexer decides what happens with a missing key.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The root splits the width evenly, with the imported category on the left and the mapped
        /// category and add button on the right.
        /// </summary>
        private View CreateCategoryMappingView()
        {
            var root = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Category as read from the imported file
            var csvCategoryGrid = new Grid
            {
                ColumnSpacing = 0,
                Margin = new Thickness(2)
            };
            Grid.SetColumn(csvCategoryGrid, 0);

            var legendFrame = new Frame
            {
                Style = (Style)FindResource("LegendFrameStyle"),
                Margin = new Thickness(8, 0),
                Padding = new Thickness(0)
            };

            // The fixed 10-unit first column holds the color strip, and the star column gives the
            // rest of the width to the name.
            var legendGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HeightRequest = 72
            };

            var csvTypeBox = new BoxView { WidthRequest = 10 };
            // The strip's color comes from the row's TransactionType through a converter, so
            // imported entries of different types can be told apart.
            csvTypeBox.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));
            legendGrid.Children.Add(csvTypeBox);

            var csvCategoryLabel = new Label
            {
                Style = (Style)FindResource("NormalLabelStyle"),
                Margin = new Thickness(16, 0)
            };
            Grid.SetColumn(csvCategoryLabel, 1);
            csvCategoryLabel.SetBinding(Label.TextProperty, "CSVCategoryName");
            legendGrid.Children.Add(csvCategoryLabel);

            legendFrame.Content = legendGrid;
            csvCategoryGrid.Children.Add(legendFrame);
            root.Children.Add(csvCategoryGrid);

            // Category of the app the imported one is mapped to
            var mappedCategoryGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 0,
                Margin = new Thickness(2)
            };
            Grid.SetColumn(mappedCategoryGrid, 1);

            var fieldFrame = new Frame
            {
                Style = (Style)FindResource("FieldFrameStyle"),
                Margin = new Thickness(8, 0),
                Padding = new Thickness(0)
            };
            Grid.SetColumn(fieldFrame, 0);
            // The whole field's background follows the bound Category through its own converter,
            // so the field can look different depending on which category is set.
            fieldFrame.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("Category", converter: (IValueConverter)FindResource("ItemSetToColorConverter")));

            var selectCategoryTap = new TapGestureRecognizer();
            // The command is looked up on the ancestor ImportDataViewModel context and not on the
            // row, whose context is the mapping entry itself.
            selectCategoryTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("SelectCategoryCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ImportDataViewModel))));
            // The parameter "." passes the row's own context, so the command knows which mapping
            // entry was tapped.
            selectCategoryTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            fieldFrame.GestureRecognizers.Add(selectCategoryTap);

            var fieldGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HeightRequest = 72
            };

            // The strip starts hidden and only the trigger below shows it.
            var categoryTypeBox = new BoxView
            {
                WidthRequest = 10,
                IsVisible = false
            };
            categoryTypeBox.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("Category.TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));
            // The trigger matches only when CategoryErrors is exactly the empty string; a null or
            // any message keeps the strip hidden.
            var noErrorsBoxTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("CategoryErrors"),
                Value = ""
            };
            noErrorsBoxTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            categoryTypeBox.Triggers.Add(noErrorsBoxTrigger);
            fieldGrid.Children.Add(categoryTypeBox);

            var categoryStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(categoryStack, 1);

            var categoryImage = new SvgCachedImage
            {
                Style = (Style)FindResource("CategoryImageStyle")
            };
            categoryImage.SetBinding(SvgCachedImage.SourceProperty, "Category.Image");
            categoryStack.Children.Add(categoryImage);

            var namesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Margin = new Thickness(4, 0)
            };

            var parentCategoryLabel = new Label
            {
                Style = (Style)FindResource("SmallLabelStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center
            };
            parentCategoryLabel.SetBinding(Label.TextProperty, "Category.ParentCategoryName");
            // The dimmed text color switches between the light and dark resource with the app
            // theme.
            parentCategoryLabel.SetAppThemeColor(Label.TextColorProperty,
                (Color)FindResource("DimmedTextColor_Light"),
                (Color)FindResource("DimmedTextColor_Dark"));
            // An empty parent name hides the label, leaving the category name alone in the stack.
            var noParentTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Category.ParentCategoryName"),
                Value = ""
            };
            noParentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            parentCategoryLabel.Triggers.Add(noParentTrigger);
            namesStack.Children.Add(parentCategoryLabel);

            var categoryNameLabel = new Label
            {
                Style = (Style)FindResource("NormalLabelStyle"),
                Margin = new Thickness(0)
            };
            categoryNameLabel.SetBinding(Label.TextProperty, "Category.Name");
            namesStack.Children.Add(categoryNameLabel);

            categoryStack.Children.Add(namesStack);
            fieldGrid.Children.Add(categoryStack);

            // The prompt shares column 1 with the category stack and overlaps it; it shows by
            // default and the trigger below hides it when CategoryErrors is empty, the reverse of
            // the strip's trigger. For example, with CategoryErrors "" the strip shows and the
            // prompt hides, and with any other text the prompt shows and the strip hides.
            var selectCategoryLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "SelectCategoryString" }.ProvideValue(null),
                Style = (Style)FindResource("SelectLabelStyle")
            };
            Grid.SetColumn(selectCategoryLabel, 1);
            var noErrorsLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("CategoryErrors"),
                Value = ""
            };
            noErrorsLabelTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            selectCategoryLabel.Triggers.Add(noErrorsLabelTrigger);
            fieldGrid.Children.Add(selectCategoryLabel);

            fieldFrame.Content = fieldGrid;
            mappedCategoryGrid.Children.Add(fieldFrame);

            // Button that creates a new category
            var addCategoryFrame = new Frame
            {
                Margin = new Thickness(0, 0, 8, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("AddItemFrameButtonStyle")
            };
            Grid.SetColumn(addCategoryFrame, 1);

            var addCategoryTap = new TapGestureRecognizer();
            // Bound like the select command: the command comes from the ancestor
            // ImportDataViewModel and the row context is its parameter.
            addCategoryTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("AddCategoryCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ImportDataViewModel))));
            addCategoryTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            addCategoryFrame.GestureRecognizers.Add(addCategoryTap);

            // The extension's result is cast to string and then converted to an ImageSource for
            // the button icon.
            var addImage = new SvgCachedImage
            {
                Source = (ImageSource)(string)new ImageExtension { Source = "Buttons.add" }.ProvideValue(null),
                Style = (Style)FindResource("RoundButtonImageStyle")
            };
            addCategoryFrame.Content = addImage;
            mappedCategoryGrid.Children.Add(addCategoryFrame);

            root.Children.Add(mappedCategoryGrid);

            // Giving the root its own name scope and registering the name label there lets that
            // label be found by name on this row.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            ((INameScope)nameScope).RegisterName("categoryNameLabel", categoryNameLabel);
            if (categoryNameLabel.StyleId == null)
                categoryNameLabel.StyleId = "categoryNameLabel";

            return root;
        }
    }
}
