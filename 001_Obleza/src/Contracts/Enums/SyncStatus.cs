/*
 * Sync progress states, from NotStarted through the per-table Syncing steps to Completed, followed
 * by end states for no changes, cancellation and failures.
 */
namespace Obleza.Contracts.Enums
{
    public enum SyncStatus
    {
        NotStarted,
        Started,
        ImagesFound,
        SyncingImages,
        SyncingAccounts,
        SyncingCategories,
        SyncingRecurrings,
        SyncingExclusions,
        SyncingBudgets,
        SyncingTransactions,
        Completed,
        NoChangesFound,
        Canceled,
        ErrorConnecting,
        GeneralError,
        NotLoggedIn,
        SyncInProgressInOtherDevice
    }
}
