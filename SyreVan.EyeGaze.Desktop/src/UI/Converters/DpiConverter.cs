/*
 * Binding converter that passes each value to DpiConverterHelper, using Convert toward the target
 * and ConvertBack toward the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SyreVan.EyeGaze.Desktop.UI.Converters
{
    public class DpiConverter : IValueConverter
    {
        /// <summary>
        /// targetType, parameter and culture are ignored; only the value decides the result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DpiConverterHelper.Convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DpiConverterHelper.ConvertBack(value);
        }
    }
}
