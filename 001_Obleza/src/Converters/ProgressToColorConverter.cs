using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Budget progress in percent: spent within the budget shows as income colour, over it as expense colour.
    /// </summary>
    public class ProgressToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var progress = value == null ? 0 : System.Convert.ToDouble(value);
            return ColorResource.Get(progress > 100 ? "ExpenseColor" : "IncomeColor");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
