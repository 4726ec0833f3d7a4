/*
 * Turns an enum value into localized text from AppResources; other values pass through as their
 * ToString text, and null stays null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Obleza.Resources;
using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Shows an enum value by the resource its [Description] names, else the value's own name.
    /// </summary>
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum enumValue))
            {
                return value?.ToString();
            }

            var field = enumValue.GetType().GetField(enumValue.ToString());
            // Without a Description attribute, the key is the value's name plus String; for
            // example, TransactionType.Income looks up IncomeString.
            var key = field != null && Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute description
                ? description.Description
                : enumValue + "String";
            // A missing resource falls back to the bare value name, so text is always shown.
            return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? enumValue.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
