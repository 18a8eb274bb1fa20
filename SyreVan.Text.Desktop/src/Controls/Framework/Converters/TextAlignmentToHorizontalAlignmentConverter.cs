/*
 * Maps a text alignment to the horizontal alignment of the element that holds the paragraph, so
 * justified text stretches across the full row. It is a one-way binding converter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TextAlignment = SyreVan.Text.ObjectModel.TextAlignment;

namespace SyreVan.Text.Controls.Framework.Converters
{
    /// <summary>Places a paragraph of the given alignment in its row: justified text takes the whole row.</summary>
    public class TextAlignmentToHorizontalAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not Right, Center or Justify, including null or another type,
            // places the paragraph on the left.
            switch (value)
            {
                case TextAlignment.Right:
                    return HorizontalAlignment.Right;
                case TextAlignment.Center:
                    return HorizontalAlignment.Center;
                case TextAlignment.Justify:
                    return HorizontalAlignment.Stretch;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// One-way only: converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
