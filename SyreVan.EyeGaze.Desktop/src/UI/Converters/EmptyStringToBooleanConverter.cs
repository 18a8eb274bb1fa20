/*
 * Binds to true only when the value is a string containing a non-whitespace character.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SyreVan.EyeGaze.Desktop.UI.Converters;

public class EmptyStringToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null, non-string, empty and whitespace-only values all give false.
        return string.IsNullOrWhiteSpace(value as string) == false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
