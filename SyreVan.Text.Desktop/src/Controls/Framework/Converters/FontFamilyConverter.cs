/*
 * Turns font names into WPF FontFamily objects for bindings, caching each result in a static
 * dictionary shared by every instance. Resource fonts registered through AddResourceFont are
 * stored under their names first, so later lookups of those names return the packaged family
 * rather than a system font.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreVan.Text.Controls.Framework.Converters
{
    public class FontFamilyConverter : IValueConverter
    {
        /// <summary>
        /// The list can hold the same name twice when it is registered twice; ResourceFontNames
        /// removes repeats, while the dictionary keeps the last family.
        /// </summary>
        static List<string> _resourceFontNames = new List<string>();
        static Dictionary<string, FontFamily> _fonts = new Dictionary<string, FontFamily>();

        public static void AddResourceFont(string name, string path)
        {
            // The path is resolved against the application's pack URI root.
            AddResourceFont(name, new FontFamily(new System.Uri("pack://application:,,,/"), path));
        }

        public static void AddResourceFont(string name, FontFamily fontFamily)
        {
            _fonts[name] = fontFamily;
            _resourceFontNames.Add(name);
        }

        public static IEnumerable<string> ResourceFontNames => _resourceFontNames.Distinct();

        public static FontFamily Convert(string value)
        {
            // Null and whitespace names fold into the empty key, which maps to a default
            // FontFamily.
            if (string.IsNullOrWhiteSpace(value))
            {
                value = string.Empty;
            }

            FontFamily fontFamily;
            if (!_fonts.TryGetValue(value, out fontFamily))
            {
                // Any other unknown name is parsed once by WPF's FontFamilyConverter and cached
                // for later calls.
                fontFamily = value == string.Empty ? new FontFamily() : (FontFamily)new System.Windows.Media.FontFamilyConverter().ConvertFrom(value);
                _fonts[value] = fontFamily;
            }

            return fontFamily;
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The binding value is cast to string, so any other type throws InvalidCastException,
            // while null becomes the default family.
            return FontFamilyConverter.Convert((string)value);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
