/*
 * Upper-cases bound text with the binding's culture; values that are not strings, and null, give
 * null, and converting back is unsupported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obleza.Converters
{
    public class StringToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.ToUpper(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
