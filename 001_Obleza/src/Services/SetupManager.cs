using System.Linq;
using Obleza.Helpers;
using Xamarin.Essentials;

namespace Obleza.Services
{
    /// <summary>
    /// The settings of the app's start, read and written by name over SettingsService and its store.
    /// </summary>
    public class SetupManager
    {
        /// <summary>
        /// Set once the app's Shell is built; not stored.
        /// </summary>
        public bool IsInitialize { get; set; }

        /// <summary>
        /// Set at the end of the first run.
        /// </summary>
        public bool IsReload
        {
            get => Preferences.Get(nameof(IsReload), false);
            set => Preferences.Set(nameof(IsReload), value);
        }

        public string CurrentTheme => SettingsService.ThemeOption.ToString();

        public T GetConfiguration<T>(string name)
        {
            return (T)GetType().GetProperty(name).GetValue(this);
        }

        public void SetConfiguration<T>(string name, T value)
        {
            GetType().GetProperty(name).SetValue(this, value);
        }

        public void SetActiveCurrencyFormat(CurrencyItem format)
        {
            SettingsService.CustomCurrencyName = format.CultureNames.FirstOrDefault();
        }
    }
}
