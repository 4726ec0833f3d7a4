/*
 * Builds the per-loan row for the loans list in code rather than XAML. A DataTemplate calls
 * CreateLoanItemView, which nests a grid of labels, a sync strip, a circular progress bar and
 * edit/delete buttons inside a Frame, and wraps that Frame in a SwipeView. Text and values bind to
 * the loan item that is the row's BindingContext. Commands and the IsWindows flag bind to view
 * models found among the row's ancestors through AncestorBinding. Styles, colours and converters
 * come from GetStaticResource, and SVG sources come from LoadImage.
 */
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.ItemManagement;
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    public partial class LoansPage : InitializableContentPage
    {
        /// <summary>
        /// Returns a template built from a factory delegate rather than a fixed view, so every
        /// realised row gets its own fresh element tree from CreateLoanItemView.
        /// </summary>
        private DataTemplate CreateLoanItemTemplate()
        {
            return new DataTemplate(CreateLoanItemView);
        }

        /// <summary>
        /// Assembles the row from the inside out: each part is built, given a grid column or row,
        /// and added to its parent. The SwipeView is returned last with the root grid as its
        /// content.
        /// </summary>
        private View CreateLoanItemView()
        {
            var editItem = new SwipeItem
            {
                Text = "",
                BackgroundColor = (Color)GetStaticResource("EditColor"),
                IconImageSource = "edit_light.png"
            };
            // The command is looked up on the nearest ancestor whose binding context is a
            // LoansViewModel. The parameter binding "." passes the loan item itself, so the
            // command knows which row was swiped.
            editItem.SetBinding(SwipeItem.CommandProperty, AncestorBinding("EditCommand", typeof(LoansViewModel)));
            editItem.SetBinding(SwipeItem.CommandParameterProperty, new Binding("."));

            var deleteItem = new SwipeItem
            {
                Text = "",
                BackgroundColor = (Color)GetStaticResource("DeleteColor"),
                IsDestructive = true,
                IconImageSource = "delete_light.png"
            };
            // Wired like the edit item, with the same loan item as parameter. IsDestructive marks
            // this swipe item as the one that removes the row.
            deleteItem.SetBinding(SwipeItem.CommandProperty, AncestorBinding("DeleteCommand", typeof(LoansViewModel)));
            deleteItem.SetBinding(SwipeItem.CommandParameterProperty, new Binding("."));

            var swipeView = new SwipeView
            {
                RightItems = new SwipeItems { editItem, deleteItem }
            };
            // Android-specific setting that other platforms ignore. With Drag, the swipe items
            // move in alongside the content instead of being revealed beneath it.
            swipeView.SetValue(
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeView.SwipeTransitionModeProperty,
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.SwipeTransitionMode.Drag);
            // SetOnAppTheme swaps the background between the two resources when the system
            // switches between light and dark theme.
            swipeView.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                GetStaticResource("PageBackground_Light"),
                GetStaticResource("PageBackground_Dark"));

            // Sync indicator, visible while the loan is not synchronised
            var syncIndicator = new BoxView
            {
                IsVisible = false,
                WidthRequest = 10,
                Margin = new Thickness(0)
            };
            // Same theme switching as the row background, applied to the 10-unit strip that flags
            // unsynchronised loans.
            syncIndicator.SetOnAppTheme<object>(VisualElement.BackgroundColorProperty,
                GetStaticResource("SyncColor_Light"),
                GetStaticResource("SyncColor_Dark"));
            // The trigger compares the bound IsSynced value with "False". While they match, the
            // setter shows the strip; once they stop matching, IsVisible falls back to the false
            // set above.
            var notSyncedTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("IsSynced"),
                Value = "False"
            };
            notSyncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            syncIndicator.Triggers.Add(notSyncedTrigger);

            var syncLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            syncLayout.Children.Add(syncIndicator);
            // Column 0 of cardGrid is a fixed 10 units wide, matching the strip's WidthRequest.
            Grid.SetColumn(syncLayout, 0);

            // Name and dates
            var loanImage = new SvgCachedImage
            {
                Source = LoadImage("Items.loan"),
                Margin = new Thickness(1),
                Style = (Style)GetStaticResource("CategoryImageStyle")
            };

            var nameLabel = new Label
            {
                Style = (Style)GetStaticResource("NormalLabelStyle"),
                Margin = new Thickness(0)
            };
            // Shows the loan's name next to its icon on one horizontal line.
            nameLabel.SetBinding(Label.TextProperty, new Binding("LoanName"));

            var loanLayout = new StackLayout
            {
                StyleId = "loanLayout",
                Margin = new Thickness(16, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 1
            };
            loanLayout.Children.Add(loanImage);
            loanLayout.Children.Add(nameLabel);
            // Row 0 of infoGrid is left empty. Because that row is Auto-sized with zero row
            // spacing, it takes no height and the name line sits at the top.
            Grid.SetRow(loanLayout, 1);

            var initialDateLabel = new Label
            {
                Style = (Style)GetStaticResource("InfoLabelStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            // "{0:d}" is the short date pattern of the current culture, so the date has no time
            // part and its layout follows the device's settings.
            initialDateLabel.SetBinding(Label.TextProperty, new Binding("InitialDate", stringFormat: "{0:d}"));
            Grid.SetRow(initialDateLabel, 2);

            var dateLabel = new Label
            {
                Style = (Style)GetStaticResource("InfoLabelStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:d}"));
            Grid.SetRow(dateLabel, 3);

            var paidAmountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetStaticResource("AmountLabelStyle")
            };
            // CurrencyConverter formats the paid amount; the same converter is used for every
            // money value in this row.
            paidAmountLabel.SetBinding(Label.TextProperty,
                new Binding("PaidAmount", converter: (IValueConverter)GetStaticResource("CurrencyConverter")));
            Grid.SetRow(paidAmountLabel, 4);

            // Every child stays in the default column 0, which takes the star width. The Auto
            // column 1 has no content, so it takes no space.
            var infoGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            infoGrid.Children.Add(loanLayout);
            infoGrid.Children.Add(initialDateLabel);
            infoGrid.Children.Add(dateLabel);
            infoGrid.Children.Add(paidAmountLabel);
            // Column 1 of cardGrid is star-sized, like the amounts column 2, so the two share the
            // remaining width equally.
            Grid.SetColumn(infoGrid, 1);

            // Amounts
            var loanAmountLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetStaticResource("AmountLabelStyle")
            };
            loanAmountLabel.SetBinding(Label.TextProperty,
                new Binding("LoanAmount", converter: (IValueConverter)GetStaticResource("CurrencyConverter")));

            var rateLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetStaticResource("InfoLabelStyle")
            };
            // Formats the rate with two decimals and a trailing percent sign; for example, 3.5
            // shows as 3.50 %.
            rateLabel.SetBinding(Label.TextProperty, new Binding("Rate", stringFormat: "{0:f2} %"));

            var estimatedAmountLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetStaticResource("AmountLabelStyle")
            };
            estimatedAmountLabel.SetBinding(Label.TextProperty,
                new Binding("EstimatedAmount", converter: (IValueConverter)GetStaticResource("CurrencyConverter")));

            var frequencyLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                Style = (Style)GetStaticResource("SmallInfoLabelStyle"),
                HorizontalOptions = LayoutOptions.End
            };
            // Frequency is turned to text through EnumConverter instead of a StringFormat.
            frequencyLabel.SetBinding(Label.TextProperty,
                new Binding("Frequency", converter: (IValueConverter)GetStaticResource("EnumConverter")));

            var pendingAmountLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)GetStaticResource("AmountLabelStyle")
            };
            pendingAmountLabel.SetBinding(Label.TextProperty,
                new Binding("LoanPendingAmount", converter: (IValueConverter)GetStaticResource("CurrencyConverter")));

            var amountsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 8)
            };
            amountsLayout.Children.Add(loanAmountLabel);
            amountsLayout.Children.Add(rateLabel);
            amountsLayout.Children.Add(estimatedAmountLabel);
            amountsLayout.Children.Add(frequencyLabel);
            amountsLayout.Children.Add(pendingAmountLabel);
            // The stack lists loan amount, rate, estimated amount, frequency and pending amount
            // from top to bottom, each right-aligned with a 16-unit right margin.
            Grid.SetColumn(amountsLayout, 2);

            // Repayment progress
            var circularProgressBar = new SfCircularProgressBar
            {
                StyleId = "CircularProgressBar",
                ShowProgressValue = false,
                WidthRequest = 40,
                ProgressColor = (Color)GetStaticResource("IncomeColor_Light"),
                StartAngle = 0,
                EndAngle = 360
            };
            // StartAngle 0 and EndAngle 360 make the bar a full ring. ShowProgressValue is off
            // because progressLabel draws ProgressText in the centre instead.
            circularProgressBar.SetBinding(SfCircularProgressBar.ProgressProperty, new Binding("Progress"));
            Grid.SetColumn(circularProgressBar, 3);

            var progressLabel = new Label
            {
                Style = (Style)GetStaticResource("SmallInfoLabelStyle"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            progressLabel.SetBinding(Label.TextProperty, new Binding("ProgressText"));
            // Both the bar and the label sit in column 3. The label is added after the bar, so it
            // is drawn on top of the ring, centred both ways.
            Grid.SetColumn(progressLabel, 3);

            // Edit and delete buttons
            var editTap = new TapGestureRecognizer();
            // Unlike the swipe items, the tap commands search the ancestors for an
            // ItemsViewModelBase binding context. The parameter is again the loan item.
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("EditCommand", typeof(ItemsViewModelBase)));
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var editImage = new SvgCachedImage
            {
                Style = (Style)GetStaticResource("RoundButtonImageStyle")
            };
            // Each theme gets its own SVG source, so the icon changes when the app theme changes.
            editImage.SetOnAppTheme(SvgCachedImage.SourceProperty,
                LoadImage("Buttons.edit_light"),
                LoadImage("Buttons.edit_dark"));

            var editFrame = new Frame
            {
                Style = (Style)GetStaticResource("ListFrameButtonStyle"),
                Content = editImage
            };
            editFrame.GestureRecognizers.Add(editTap);

            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, AncestorBinding("DeleteCommand", typeof(ItemsViewModelBase)));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var deleteImage = new SvgCachedImage
            {
                Style = (Style)GetStaticResource("RoundButtonImageStyle")
            };
            deleteImage.SetOnAppTheme(SvgCachedImage.SourceProperty,
                LoadImage("Buttons.delete_light"),
                LoadImage("Buttons.delete_dark"));

            var deleteFrame = new Frame
            {
                Style = (Style)GetStaticResource("ListFrameButtonStyle"),
                Content = deleteImage
            };
            deleteFrame.GestureRecognizers.Add(deleteTap);

            var buttonsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // The in-card edit and delete buttons show only while the LoansViewModel's IsWindows
            // is true. The swipe items stay available regardless.
            buttonsLayout.SetBinding(VisualElement.IsVisibleProperty, AncestorBinding("IsWindows", typeof(LoansViewModel)));
            buttonsLayout.Children.Add(editFrame);
            buttonsLayout.Children.Add(deleteFrame);
            Grid.SetColumn(buttonsLayout, 4);

            // Five columns: the fixed sync strip, two equal star columns for the details and the
            // amounts, and two Auto columns for the progress ring and the buttons.
            var cardGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 10 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            cardGrid.Children.Add(syncLayout);
            cardGrid.Children.Add(infoGrid);
            cardGrid.Children.Add(amountsLayout);
            cardGrid.Children.Add(circularProgressBar);
            cardGrid.Children.Add(progressLabel);
            cardGrid.Children.Add(buttonsLayout);

            var cardFrame = new Frame
            {
                Style = (Style)GetStaticResource("ListFrameStyle"),
                Margin = new Thickness(4),
                Content = cardGrid
            };

            var rootGrid = new Grid
            {
                Margin = new Thickness(1)
            };
            rootGrid.Children.Add(cardFrame);

            // The SwipeView must be the outermost element, so swiping moves the whole card and
            // exposes the right-side items.
            swipeView.Content = rootGrid;
            return swipeView;
        }

        private object GetStaticResource(string key)
        {
            // Keys are looked up on the page first, then on the application and its merged
            // dictionaries. A key that neither holds gives null, so every key used below must
            // exist in one of the two.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // TryGetValue leaves value null when the application does not hold the key either. The
            // method then returns null rather than throwing, and callers that unbox it, such as
            // (Color), fail at the cast.
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        private static Binding AncestorBinding(string path, Type ancestorType)
        {
            // The source is resolved at runtime by walking up the element tree from the bound
            // element. Path is then read from the matching ancestor's BindingContext, not from the
            // loan item.
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, ancestorType));
        }

        /// <summary>
        /// The string produced by the extension is turned into an ImageSource by
        /// ImageSourceConverter, the converter that XAML uses for image attributes.
        /// </summary>
        private static ImageSource LoadImage(string source)
        {
            // ImageExtension is called outside XAML with no service provider; its path is turned
            // into an ImageSource the way XAML does.
            return (ImageSource)new ImageSourceConverter().ConvertFromInvariantString((string)((IMarkupExtension)new ImageExtension { Source = source }).ProvideValue(null));
        }
    }
}
