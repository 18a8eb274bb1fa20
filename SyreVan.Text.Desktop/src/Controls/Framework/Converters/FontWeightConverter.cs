/*
 * Converts between the object model's font weight and WPF FontWeight in both directions. Only
 * Normal and Bold are recognised: null or any other model value becomes Normal, and on the way
 * back only exactly FontWeights.Bold becomes Bold.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SyreVan.Text.Controls.Framework.Converters
{
    public class FontWeightConverter : IValueConverter
    {
        public static FontWeight Convert(SyreVan.Text.ObjectModel.FontWeight? fontWeight)
        {
            if (fontWeight != null)
            {
                switch (fontWeight)
                {
                    case SyreVan.Text.ObjectModel.FontWeight.Normal: return FontWeights.Normal;
                    case SyreVan.Text.ObjectModel.FontWeight.Bold: return FontWeights.Bold;
                }
            }

            return FontWeights.Normal;
        }

        public static SyreVan.Text.ObjectModel.FontWeight ConvertBack(FontWeight fontWeight)
        {
            // A heavier or lighter weight such as SemiBold or Black is not Bold here and returns
            // Normal.
            return fontWeight == FontWeights.Bold ? SyreVan.Text.ObjectModel.FontWeight.Bold : SyreVan.Text.ObjectModel.FontWeight.Normal;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of any other type, including null, bind as null.
            if (value == null || !(value is SyreVan.Text.ObjectModel.FontWeight))
            {
                return null;
            }

            return Convert((SyreVan.Text.ObjectModel.FontWeight)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is FontWeight))
            {
                return null;
            }

            return ConvertBack((FontWeight)value);
        }
    }
}
