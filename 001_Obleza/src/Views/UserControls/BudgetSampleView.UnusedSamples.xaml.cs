/*
 * Keeps a static table of sample budget rows and builds the data template that draws one budget
 * row. The table maps a parent key to a list of tuples, each holding an image, a name, an amount
 * and a frequency. The template factory does not read that table: it creates fresh controls per
 * item and gets every value through bindings resolved by BudgetItemViewModel property names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BudgetSampleView : ContentView
    {
        // Hardcoded sample data
        private static Dictionary<string, ObservableCollection<(ImageSource CategoryImage, string CategoryName, double Amount, Contracts.Enums.BillFrequency Frequency)>> ParentChildMapping = new Dictionary<string, ObservableCollection<(ImageSource CategoryImage, string CategoryName, double Amount, Contracts.Enums.BillFrequency Frequency)>>()
        {
            {
                "Mortgage", 
                    new ObservableCollection<(ImageSource CategoryImage, string CategoryName, double Amount, Contracts.Enums.BillFrequency Frequency)>()
                            {
                                (
                                ImageSource.FromFile("morgage.png"),
                                "Mortgage",
                                1000,
                                Contracts.Enums.BillFrequency.Monthly
                                ),
                                (
                                ImageSource.FromFile("home_insurance.png"),
                                "Home Insurance",
                                1000,
                                Contracts.Enums.BillFrequency.Monthly
                                ),
                                (
                                ImageSource.FromFile("property_tax.png"),
                                "Property Tax",
                                1000,
                                Contracts.Enums.BillFrequency.Monthly
                                ),
                                (
                                ImageSource.FromFile("hoa_fees.png"),
                                "HOA Fees",
                                1000,
                                Contracts.Enums.BillFrequency.Monthly
                                ),
                                (
                                ImageSource.FromFile("mortgage_level_mip.png"),
                                "Mortgage Level MIP",
                                1000,
                                Contracts.Enums.BillFrequency.Monthly
                                )
                            }
                }
        };

        // Template for a single budget item, bound to a BudgetItemViewModel
        private static DataTemplate CreateBudgetItemTemplate()
        {
            // The lambda runs each time the template is instantiated, so every row gets its own
            // new Image, Labels and Grid.
            return new DataTemplate(() =>
            {
                var categoryImage = new Image();
                // The path comes from nameof on BudgetItemViewModel, so renaming that property
                // also renames the path here. The row's binding context must expose a property
                // with this name, or the control stays empty.
                categoryImage.SetBinding(Image.SourceProperty, nameof(BudgetItemViewModel.CategoryImage));

                var categoryName = new Label();
                categoryName.SetBinding(Label.TextProperty, nameof(BudgetItemViewModel.CategoryName));

                var amount = new Label();
                // Bound straight to Label.Text with no converter or format string, so the label
                // shows the value's default string form, for example 1000 rather than a currency
                // amount.
                amount.SetBinding(Label.TextProperty, nameof(BudgetItemViewModel.Amount));

                var frequency = new Label();
                // With no converter, the frequency enum shows as its member name, for example
                // Monthly.
                frequency.SetBinding(Label.TextProperty, nameof(BudgetItemViewModel.Frequency));

                // The image, amount and frequency columns size to their content, while the star
                // column gives the name all the remaining width.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // Each control goes into row 0 at its column index, which must match the order of
                // the four column definitions above.
                grid.Children.Add(categoryImage, 0, 0);
                grid.Children.Add(categoryName, 1, 0);
                grid.Children.Add(amount, 2, 0);
                grid.Children.Add(frequency, 3, 0);
                // The grid becomes the root view of each instantiated item.
                return grid;
            });
        }
    }
}
