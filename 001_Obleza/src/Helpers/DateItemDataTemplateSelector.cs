/*
 * Chooses a list item template by platform and item type: on UWP one of the two UWP templates,
 * elsewhere the regular pair.
 */
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;

namespace Obleza.Helpers
{
    public class DateItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TransactionTemplate { get; set; }
        public DataTemplate RecurringTemplate { get; set; }
        public DataTemplate UWPTransactionTemplate { get; set; }
        public DataTemplate UWPRecurringTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The platform string must match exactly, so only UWP takes this branch.
            if (Device.RuntimePlatform == "UWP")
            {
                // Any item that is not a TransactionItemViewModel, null included, gets the
                // recurring template.
                return item is TransactionItemViewModel
                ? UWPTransactionTemplate
                : UWPRecurringTemplate;
            }
            else
            {
                return item is TransactionItemViewModel
                ? TransactionTemplate
                : RecurringTemplate;
            }
        }
    }
}
