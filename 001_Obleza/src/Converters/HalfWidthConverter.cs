using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Half of a width, less the number of units given as parameter; -1 (unset) while the width is not known.
    /// </summary>
    public class HalfWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double.TryParse(parameter as string, NumberStyles.Any, CultureInfo.InvariantCulture, out double offset);
            return value is double width && width > 0 ? width / 2 - offset : -1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
