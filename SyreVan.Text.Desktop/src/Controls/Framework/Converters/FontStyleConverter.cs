/*
 * Converts between the object model's font style and WPF FontStyle in both directions. Only Normal
 * and Italic are recognised: null or any other model value becomes Normal, and any WPF style other
 * than Italic, such as Oblique, becomes Normal on the way back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SyreVan.Text.Controls.Framework.Converters
{
    public class FontStyleConverter : IValueConverter
    {
        public static FontStyle Convert(SyreVan.Text.ObjectModel.FontStyle? style)
        {
            if (style.HasValue)
            {
                switch (style)
                {
                    case SyreVan.Text.ObjectModel.FontStyle.Normal: return FontStyles.Normal;
                    case SyreVan.Text.ObjectModel.FontStyle.Italic: return FontStyles.Italic;
                }
            }

            return FontStyles.Normal;
        }

        public static SyreVan.Text.ObjectModel.FontStyle ConvertBack(FontStyle style)
        {
            return style == FontStyles.Italic ? SyreVan.Text.ObjectModel.FontStyle.Italic : SyreVan.Text.ObjectModel.FontStyle.Normal;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of any other type, including null, bind as null rather than a default style.
            if (value == null || !(value is SyreVan.Text.ObjectModel.FontStyle))
            {
                return null;
            }

            // The boxed model value is passed on as a nullable and lands in the static overload
            // above.
            return Convert((SyreVan.Text.ObjectModel.FontStyle)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is FontStyle))
            {
                return null;
            }

            return ConvertBack((FontStyle)value);
        }
    }
}
