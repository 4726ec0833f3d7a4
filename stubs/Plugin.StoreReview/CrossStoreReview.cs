// Stand-in for Plugin.StoreReview's CrossStoreReview: the store's review prompt.
using System.Threading;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        internal static int requestCount;

        public static IStoreReview Current { get; } = new StoreReviewImplementation();

        // For tests: how many reviews were requested in this process.
        public static int RequestCount => Volatile.Read(ref requestCount);
    }
}
