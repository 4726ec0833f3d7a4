/*
 * Builds the row template for a list of categories on the export page. Each row is a horizontal
 * line holding a check box, a 32×32 image, a name label and a transaction-type label. The row's
 * controls bind by property name to the item's IsSelected, Image, Name and TransactionType.
 */
using Obleza.Contracts;
using Obleza.Helpers;
using Obleza.Misc;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Localization.Operations;
using Obleza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Fingerprint.Abstractions;
using Obleza.Services.DataSourceUpdate;
using Obleza.Services;
using Obleza.Interfaces;

namespace Obleza.Views.Tools
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportDataPage : InitializableContentPage
    {
        /// <summary>
        /// The method is static, so it uses no page state. The factory lambda runs once for each
        /// row that is created, so every row gets its own controls.
        /// </summary>
        private static DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // TwoWay makes ticking the box write back to the item's IsSelected, so selection
                // lives in the item and not in the view.
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(CategoryItemViewModel.IsSelected), BindingMode.TwoWay);

                var categoryImage = new Image
                {
                    WidthRequest = 32,
                    HeightRequest = 32,
                    VerticalOptions = LayoutOptions.Center
                };
                categoryImage.SetBinding(Image.SourceProperty, nameof(CategoryItemViewModel.Image));

                // FillAndExpand lets the name take the spare width, which pushes the
                // transaction-type label to the row's right end.
                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(CategoryItemViewModel.Name));

                var transactionTypeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                transactionTypeLabel.SetBinding(Label.TextProperty, nameof(CategoryItemViewModel.TransactionType));

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            selectedCheckBox,
                            categoryImage,
                            nameLabel,
                            transactionTypeLabel
                        }
                    }
                };
            });
        }
    }
}
