/*
 * Turns the program's own colour into a WPF SolidColorBrush, copying alpha, red, green and blue
 * unchanged; it works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreVan.UI.Converters
{
    /// <summary>Converts the program's colour to a WPF brush.</summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public static SolidColorBrush Convert(SyreVan.Common.Color color)
        {
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not that colour type, null included, gives null instead of an
            // exception.
            return value is SyreVan.Common.Color color ? Convert(color) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
