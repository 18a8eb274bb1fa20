/*
 * Converts between the object model's TextAlignment and WPF's by member name: Center becomes the
 * string "Center", which is parsed as the other enum's Center. A value with no name, or a name the
 * other enum lacks, makes Enum.GetName or Enum.Parse fail and throw.
 */
using SyreVan.Text.ObjectModel;
using System;
using System.Globalization;
using System.Windows.Data;
using TextAlignment = SyreVan.Text.ObjectModel.TextAlignment;

namespace SyreVan.Text.Controls.Framework.Converters
{
    public class TextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of any other type, including null, bind as null.
            if (value == null || !(value is TextAlignment))
            {
                return null;
            }

            TextAlignment textAlignment = (TextAlignment)value;
            string textAlignmentAsString = Enum.GetName(typeof(TextAlignment), textAlignment);
            return Enum.Parse(typeof(System.Windows.TextAlignment), textAlignmentAsString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is System.Windows.TextAlignment))
            {
                return null;
            }

            System.Windows.TextAlignment textAlignment = (System.Windows.TextAlignment)value;
            string textAlignmentAsString = Enum.GetName(typeof(System.Windows.TextAlignment), textAlignment);
            return Enum.Parse(typeof(TextAlignment), textAlignmentAsString);
        }
    }
}
