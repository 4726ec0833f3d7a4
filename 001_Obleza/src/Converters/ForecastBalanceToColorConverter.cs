/*
 * Colours forecast balances: negatives take ShortfallColor, while zero, positive and null values
 * go to the base converter and get its usual balance colours.
 */
using System;
using System.Globalization;

namespace Obleza.Converters
{
    /// <summary>
    /// A forecast below zero is a shortfall.
    /// </summary>
    public class ForecastBalanceToColorConverter : BalanceToColorConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var balance = value == null ? 0 : System.Convert.ToDouble(value);
            return balance < 0 ? ColorResource.Get("ShortfallColor") : base.Convert(value, targetType, parameter, culture);
        }
    }
}
