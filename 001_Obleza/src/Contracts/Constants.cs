/*
 * Collects fixed names shared across the app: the file names of the local, temporary, cloud-copy
 * and sync-backup databases and of the sync zip archives, the OneDrive client and redirect
 * settings per platform, and the interstitial ad unit per platform.
 */
namespace Obleza.Contracts
{
    public static class Constants
    {
        public const string LocalDBName = "obleza.db3";
        public const string LocalImageDBName = "oblezaimages.db3";
        public const string TempDBName = "oblezatemp.db3";
        public const string OneDriveDBName = "oblezaonedrive.db3";
        public const string OneDriveImageDBName = "oblezaonedriveimages.db3";
        public const string SyncBackupDBName = "oblezasyncbackup.db3";
        public const string SyncZipNameNoExtension = "oblezasync";
        /// <summary>
        /// Zip names are composed from the bare names, so the two forms cannot drift apart.
        /// </summary>
        public const string SyncZipName = SyncZipNameNoExtension + ".zip";
        public const string SyncImagesZipNameNoExtension = "oblezaimagessync";
        public const string SyncImagesZipName = SyncImagesZipNameNoExtension + ".zip";

        public const string OneDriveClientID = "00000000-0000-0000-0000-000000000000";
        public const string iOSAppId = "com.obleza.app";
        /// <summary>
        /// Both redirect values are composed at compile time from OneDriveClientID, so changing the
        /// id changes them too.
        /// </summary>
        public const string AndroidRedirect = "msal" + OneDriveClientID + "://auth";
        public const string iOSRedirect = "msal" + OneDriveClientID + "://auth";
        public const string WindowsRedirect = "https://login.microsoftonline.com/common/oauth2/nativeclient";

        public const string androidInterstitial = "ca-app-pub-3940256099942544/1033173712";
        public const string IOSInterstitial = "ca-app-pub-3940256099942544/4411468910";
        public const string UWPInterstitialID = "test";

        // Group key of loan payments in reports: apart from 0 (transfers), category ids (> 0) and negated loan ids.
        public const int LoanGroupID = int.MinValue;
    }
}
