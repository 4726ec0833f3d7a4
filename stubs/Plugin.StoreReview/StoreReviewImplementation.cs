// Stand-in for Plugin.StoreReview's review prompt: nothing is shown; the request is counted in
// CrossStoreReview.RequestCount and written to the Serilog log.
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace Plugin.StoreReview
{
    internal class StoreReviewImplementation : IStoreReview
    {
        public Task<ReviewStatus> RequestReview(bool testMode)
        {
            Interlocked.Increment(ref CrossStoreReview.requestCount);
            Log.Information("Store review requested (test mode {TestMode}); nothing is shown", testMode);
            return Task.FromResult(ReviewStatus.Succeeded);
        }
    }
}
