// Stand-in for Plugin.InAppBilling's CrossInAppBilling: billing answers unpaid. Only a test's own
// call to AddTestPurchase makes a purchase exist.
using System.Collections.Generic;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        private static readonly IInAppBilling current = new InAppBillingImplementation();

        internal static readonly List<InAppBillingPurchase> TestPurchases = new List<InAppBillingPurchase>();

        public static bool IsSupported => true;

        public static IInAppBilling Current => current;

        // For tests only: makes GetPurchasesAsync report productId as Purchased.
        public static void AddTestPurchase(string productId)
        {
            lock (TestPurchases)
            {
                TestPurchases.Add(new InAppBillingPurchase
                {
                    Id = "test-" + productId,
                    ProductId = productId,
                    PurchaseToken = "test-" + productId,
                    State = PurchaseState.Purchased
                });
            }
        }

        // For tests only: removes every purchase added with AddTestPurchase.
        public static void ClearTestPurchases()
        {
            lock (TestPurchases)
            {
                TestPurchases.Clear();
            }
        }
    }
}
