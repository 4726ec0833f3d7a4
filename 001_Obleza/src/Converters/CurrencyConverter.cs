/*
 * Converts between amounts and currency text in both directions, using one culture that is chosen
 * from the settings on each call.
 */
using System;
using System.Globalization;
using Obleza.Services;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Formats an amount in the device currency, or in the currency of the culture chosen in Settings.
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        /// <summary>
        /// Read anew on every conversion, so a settings change applies at once; an invalid custom
        /// culture name falls back to the UI culture instead of throwing.
        /// </summary>
        public static CultureInfo CurrencyCulture
        {
            get
            {
                if (SettingsService.UseLocalCurrency)
                {
                    return CultureInfo.CurrentUICulture;
                }

                try
                {
                    return new CultureInfo(SettingsService.CustomCurrencyName);
                }
                catch
                {
                    return CultureInfo.CurrentUICulture;
                }
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null becomes empty text; for example, 12.5 under en-US gives $12.50.
            return value == null ? string.Empty : System.Convert.ToDouble(value).ToString("C", CurrencyCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that cannot be parsed yields 0.
            return double.TryParse(value as string, NumberStyles.Currency, CurrencyCulture, out var amount) ? amount : 0d;
        }
    }
}
