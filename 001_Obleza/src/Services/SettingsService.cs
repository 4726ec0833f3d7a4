/*
 * Persists app settings, flags and purchase states as static properties over Xamarin.Essentials
 * Preferences, each reading and writing its own key. The key is the property name via nameof, so
 * renaming a property moves it to a new key and leaves its stored value unread. Each getter
 * supplies the value returned when the key has never been written, and no property caches, so
 * every read goes to the store. ThemeOption is the only property whose default is computed, from
 * HasDefaultThemeOption's platform and OS version check.
 */
using Xamarin.Essentials;
using Obleza.Contracts.Enums;

namespace Obleza.Services
{
    /// <summary>
    /// Holds no instance state; every member is static, so all callers share the same stored
    /// values.
    /// </summary>
    public class SettingsService
    {
        /// <summary>
        /// Reads as an empty string until a version has been written.
        /// </summary>
        public static string CurrentMigrationVersion
        {
            set
            {
                Preferences.Set(nameof(CurrentMigrationVersion), value);
            }
            get
            {
                return Preferences.Get(nameof(CurrentMigrationVersion), string.Empty);
            }
        }

        /// <summary>
        /// Reads as DateTime.MinValue until set, which compares earlier than any real time, so an
        /// elapsed-time check against it sees the largest possible gap.
        /// </summary>
        public static System.DateTime LastNotificationSent
        {
            set
            {
                Preferences.Set(nameof(LastNotificationSent), value);
            }
            get
            {
                return Preferences.Get(nameof(LastNotificationSent), System.DateTime.MinValue);
            }
        }

        /// <summary>
        /// Same DateTime.MinValue default as LastNotificationSent until a login time is stored.
        /// </summary>
        public static System.DateTime LastLogin
        {
            set
            {
                Preferences.Set(nameof(LastLogin), value);
            }
            get
            {
                return Preferences.Get(nameof(LastLogin), System.DateTime.MinValue);
            }
        }

        public static bool IsRated
        {
            set
            {
                Preferences.Set(nameof(IsRated), value);
            }
            get
            {
                return Preferences.Get(nameof(IsRated), false);
            }
        }

        public static bool IsReviewRequested
        {
            set
            {
                Preferences.Set(nameof(IsReviewRequested), value);
            }
            get
            {
                return Preferences.Get(nameof(IsReviewRequested), false);
            }
        }

        /// <summary>
        /// Defaults to true; this and UseLocalCurrency are the only flags here that start true on a
        /// fresh install.
        /// </summary>
        public static bool IsFirstSync
        {
            set
            {
                Preferences.Set(nameof(IsFirstSync), value);
            }
            get
            {
                return Preferences.Get(nameof(IsFirstSync), true);
            }
        }

        /// <summary>
        /// Starts at 0. The setter stores whatever it is given, so incrementing is a read, add and
        /// write done by the caller. AdsCounter works the same way.
        /// </summary>
        public static int LaunchCount
        {
            set
            {
                Preferences.Set(nameof(LaunchCount), value);
            }
            get
            {
                return Preferences.Get(nameof(LaunchCount), 0);
            }
        }

        public static int AdsCounter
        {
            set
            {
                Preferences.Set(nameof(AdsCounter), value);
            }
            get
            {
                return Preferences.Get(nameof(AdsCounter), 0);
            }
        }

        public static bool UseLocalCurrency
        {
            set
            {
                Preferences.Set(nameof(UseLocalCurrency), value);
            }
            get
            {
                return Preferences.Get(nameof(UseLocalCurrency), true);
            }
        }


        public static string CustomCurrencyName
        {
            set
            {
                Preferences.Set(nameof(CustomCurrencyName), value);
            }
            get
            {
                return Preferences.Get(nameof(CustomCurrencyName), string.Empty);
            }
        }

        /// <summary>
        /// Stored as the enum's int value and cast back on read; a stored int that is not a defined
        /// Theme member is still returned as that cast value.
        /// </summary>
        public static Theme ThemeOption
        {
            set
            {
                Preferences.Set(nameof(ThemeOption), (int)value);
            }
            get
            {
                // The fallback is evaluated on every read while the key is absent: Theme.Default
                // if the device passes HasDefaultThemeOption, otherwise Theme.Light. Once a value
                // is stored, the version check no longer affects the result.
                return (Theme)Preferences.Get(nameof(ThemeOption), (int)(HasDefaultThemeOption ? Theme.Default : Theme.Light));
            }
        }

        /// <summary>
        /// Compares the OS version against a per-platform minimum: 10.0.17763.1 for UWP, 10.0 for
        /// Android, and 13.0 for every other platform.
        /// </summary>
        public static bool HasDefaultThemeOption
        {
            get
            {
                try
                {
                    var minVer = new System.Version(13, 0);
                    if (DeviceInfo.Platform == DevicePlatform.UWP)
                        minVer = new System.Version(10, 0, 17763, 1);
                    else if (DeviceInfo.Platform == DevicePlatform.Android)
                        minVer = new System.Version(10, 0);

                    // System.Version compares component by component, and an unspecified component
                    // ranks below zero. Example: Android reporting 10.0 gives true and 9.0 gives
                    // false; UWP reporting 10.0.17763.0 gives false because its last component, 0,
                    // is below 1.
                    return DeviceInfo.Version >= minVer;
                }
                catch
                {
                    // Any exception from the device lookup or the comparison yields false, so
                    // ThemeOption then falls back to Theme.Light.
                    return false;
                }
            }
        }


        /// <summary>
        /// FieldQuote defaults to a single quote and FieldSeparator to a comma; neither setter
        /// validates the stored string.
        /// </summary>
        public static string FieldQuote
        {
            set
            {
                Preferences.Set(nameof(FieldQuote), value);
            }
            get
            {
                return Preferences.Get(nameof(FieldQuote), "'");
            }
        }

        public static string FieldSeparator
        {
            set
            {
                Preferences.Set(nameof(FieldSeparator), value);
            }
            get
            {
                return Preferences.Get(nameof(FieldSeparator), ",");
            }
        }

        /// <summary>
        /// Defaults to the pattern dd/MM/yyyy; the stored string is returned as is, without
        /// validation.
        /// </summary>
        public static string DateFormat
        {
            set
            {
                Preferences.Set(nameof(DateFormat), value);
            }
            get
            {
                return Preferences.Get(nameof(DateFormat), "dd/MM/yyyy");
            }
        }

        public static bool IsInAppPurchasesInitialized 
        {
            set
            {
                Preferences.Set(nameof(IsInAppPurchasesInitialized), value);
            }
            get
            {
                return Preferences.Get(nameof(IsInAppPurchasesInitialized), false);
            }
        }

        /// <summary>
        /// Each purchase flag is an independent key that stays false until set; none is derived
        /// from another or from IsInAppPurchasesInitialized.
        /// </summary>
        public static bool IsRemoveAdsPurchased
        {
            set
            {
                Preferences.Set(nameof(IsRemoveAdsPurchased), value);
            }
            get
            {
                return Preferences.Get(nameof(IsRemoveAdsPurchased), false);
            }
        }

        public static bool IsCategoryPack1Purchased
        {
            set
            {
                Preferences.Set(nameof(IsCategoryPack1Purchased), value);
            }
            get
            {
                return Preferences.Get(nameof(IsCategoryPack1Purchased), false);
            }
        }

        public static bool IsBudgetsPackPurchased
        {
            set
            {
                Preferences.Set(nameof(IsBudgetsPackPurchased), value);
            }
            get
            {
                return Preferences.Get(nameof(IsBudgetsPackPurchased), false);
            }
        }

        public static bool IsLoansPackPurchased
        {
            set
            {
                Preferences.Set(nameof(IsLoansPackPurchased), value);
            }
            get
            {
                return Preferences.Get(nameof(IsLoansPackPurchased), false);
            }
        }

        public static bool IsCustomImagesPackPurchased
        {
            set
            {
                Preferences.Set(nameof(IsCustomImagesPackPurchased), value);
            }
            get
            {
                return Preferences.Get(nameof(IsCustomImagesPackPurchased), false);
            }
        }

        public static bool IsFingerprintEnabled
        {
            set
            {
                Preferences.Set(nameof(IsFingerprintEnabled), value);
            }
            get
            {
                return Preferences.Get(nameof(IsFingerprintEnabled), false);
            }
        }

        public static bool IsAutoSyncEnabled
        {
            set
            {
                Preferences.Set(nameof(IsAutoSyncEnabled), value);
            }
            get
            {
                return Preferences.Get(nameof(IsAutoSyncEnabled), false);
            }
        }

        /// <summary>
        /// Stored separately from Password, so writing Password leaves this flag unchanged; the two
        /// are updated independently.
        /// </summary>
        public static bool IsPasswordSet
        {
            set
            {
                Preferences.Set(nameof(IsPasswordSet), value);
            }
            get
            {
                return Preferences.Get(nameof(IsPasswordSet), false);
            }
        }

        /// <summary>
        /// Like Question and Answer, reads as an empty string until set, and the getter returns
        /// exactly what the setter stored.
        /// </summary>
        public static string Password
        {
            set
            {
                Preferences.Set(nameof(Password), value);
            }
            get
            {
                return Preferences.Get(nameof(Password), string.Empty);
            }
        }

        public static string Question
        {
            set
            {
                Preferences.Set(nameof(Question), value);
            }
            get
            {
                return Preferences.Get(nameof(Question), string.Empty);
            }
        }

        public static string Answer
        {
            set
            {
                Preferences.Set(nameof(Answer), value);
            }
            get
            {
                return Preferences.Get(nameof(Answer), string.Empty);
            }
        }

        public static string LastSyncText
        {
            set
            {
                Preferences.Set(nameof(LastSyncText), value);
            }
            get
            {
                return Preferences.Get(nameof(LastSyncText), string.Empty);
            }
        }
    }
}
