/*
 * Copies a sequence of SyreVan.Common points into a new WPF PointCollection for binding.
 */
using System;
using SyreVan.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreVan.EyeGaze.Desktop.UI.Converters;

public class PointsToPointsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is not IEnumerable<Point> points)
        {
            // A null or non-sequence value yields an empty collection instead of an error.
            return new PointCollection();
        }
        // Each point's X and Y are copied into a new System.Windows.Point, so every conversion
        // builds a separate collection.
        return new PointCollection(points.Select(p => new System.Windows.Point(p.X, p.Y)));
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
