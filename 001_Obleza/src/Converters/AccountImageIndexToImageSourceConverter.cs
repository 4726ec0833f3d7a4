using System;
using System.Globalization;
using Obleza.Helpers;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Image index of an account: a built-in image of ImagesHelper, else a custom image of the image database.
    /// </summary>
    public class AccountImageIndexToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageIndexSource.Get(value as int?, ImagesHelper.AccountImagesDictionary, GlobalData.AccountImages, "Accounts");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
