/*
 * Groups the transaction view models for one category id; the constructor stores both values as
 * given, with no copy or check.
 */
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.Helpers
{
    public class CategoryTransactionsItem
    {
        public int CategoryId { get; set; }
        public ObservableRangeCollection<TransactionItemViewModel> Transactions { get; set; }
        
        public CategoryTransactionsItem(int categoryId, ObservableRangeCollection<TransactionItemViewModel> transactions)
        {
            CategoryId = categoryId;
            Transactions = transactions;
        }
    }
}
