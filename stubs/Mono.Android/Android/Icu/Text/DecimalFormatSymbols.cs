// Stand-in for Mono.Android (Android.Icu.Text.DecimalFormatSymbols): the number symbols of the
// current locale, read from the current culture.
using System.Globalization;

namespace Android.Icu.Text
{
    public class DecimalFormatSymbols
    {
        DecimalFormatSymbols(CultureInfo culture)
        {
            var separator = culture.NumberFormat.NumberDecimalSeparator;
            DecimalSeparator = string.IsNullOrEmpty(separator) ? '.' : separator[0];
        }

        public static DecimalFormatSymbols Instance
        {
            get { return new DecimalFormatSymbols(CultureInfo.CurrentCulture); }
        }

        public char DecimalSeparator { get; }
    }
}
