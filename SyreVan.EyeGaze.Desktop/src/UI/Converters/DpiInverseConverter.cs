/*
 * Binding converter that mirrors DpiConverter with the helper's directions swapped, so reads into
 * the target use ConvertBack and writes back use Convert.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SyreVan.EyeGaze.Desktop.UI.Converters
{
    public class DpiInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DpiConverterHelper.ConvertBack(value);
        }

        /// <summary>
        /// As in Convert, targetType, parameter and culture are ignored.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DpiConverterHelper.Convert(value);
        }
    }
}
