// Stand-in for Plugin.StoreReview's ReviewStatus: the outcome of a review request.
namespace Plugin.StoreReview
{
    public enum ReviewStatus
    {
        Succeeded
    }
}
