/*
 * Produces the brush that tints layout areas when layout lines are shown, or a transparent brush
 * otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreVan.Text.Controls.Framework.Converters
{
    public class ShowLayoutLinesToBrushConverter : IValueConverter
    {
        public static Brush Convert(bool showLayoutLines, Color baseColor)
        {
            if (!showLayoutLines)
            {
                return Brushes.Transparent;
            }
            
            // Alpha is forced to 48 of 255 whatever the passed colour had; Color is a struct, so
            // the caller's value is unchanged.
            baseColor.A = 48;
            // The gradient runs from transparent at the centre to the tint at the edge.
            return new RadialGradientBrush(Colors.Transparent, baseColor);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding needs a bool value and a Color parameter; anything else gives
            // transparent.
            if (!(value is bool) || !(parameter is Color))
            {
                return Brushes.Transparent;
            }

            return Convert((bool)value, (Color)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
