/*
 * Maps a numeric balance to a themed colour: negative, positive and exactly zero each get their
 * own resource, and null counts as zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obleza.Converters
{
    public class BalanceToColorConverter : IValueConverter
    {
        /// <summary>
        /// Virtual so ForecastBalanceToColorConverter can take negatives and defer the rest here.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var balance = value == null ? 0 : System.Convert.ToDouble(value);
            return ColorResource.Get(balance < 0 ? "NegativeBalanceColor" : balance > 0 ? "PositiveBalanceColor" : "ZeroBalanceColor");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
