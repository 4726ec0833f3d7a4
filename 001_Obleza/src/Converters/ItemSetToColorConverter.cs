using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// The background of a field: plain while an item is chosen, the error colour while it is not.
    /// </summary>
    public class ItemSetToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ColorResource.Get(value == null ? "FrameErrorColor" : "FrameBackgroundColor");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
