// Stand-in for Plugin.StoreReview's IStoreReview: asks the store to show its review prompt.
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        Task<ReviewStatus> RequestReview(bool testMode);
    }
}
