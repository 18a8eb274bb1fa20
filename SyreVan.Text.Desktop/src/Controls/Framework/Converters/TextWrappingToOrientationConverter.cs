using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SyreVan.Text.Controls.Framework.Converters
{
    /// <summary>Paragraphs of text that does not wrap stand side by side; wrapped paragraphs stand one under another.</summary>
    public class TextWrappingToOrientationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TextWrapping.NoWrap ? Orientation.Horizontal : Orientation.Vertical;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
