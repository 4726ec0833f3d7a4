/*
 * Pairs an in-app billing product with a purchased flag and passes both setters through
 * SetProperty from ViewModelBase, so bound views can follow changes; GlobalData.GetItemPrice reads
 * Product.ProductId and LocalizedPrice from these items.
 */
using Obleza.ViewModels.Base;
using Plugin.InAppBilling;

namespace Obleza.Helpers
{
    public class InAppItemPurchase : ViewModelBase
    {
        private InAppBillingProduct _product;

        public InAppBillingProduct Product
        {
            get
            {
                return _product;
            }
            set
            {
                SetProperty(ref _product, value);
            }
        }

        private bool _isPurchased;
        public bool IsPurchased
        {
            get { return _isPurchased; }
            set
            {
                SetProperty(ref _isPurchased, value);
            }
        }
    }
}
