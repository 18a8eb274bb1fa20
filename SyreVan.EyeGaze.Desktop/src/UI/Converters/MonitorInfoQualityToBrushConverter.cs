/*
 * Maps a MonitorInfoQuality to one of three brushes from the application resources, either through
 * binding or by a direct call to the static overload.
 */
using SyreVan.EyeGaze.Monitor;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreVan.EyeGaze.Desktop.UI.Converters;

/// <summary>
/// Converts the MonitorInfoQuality enum to a green, orange, or red brush that can be used to show tracker quality based on the monitor-relative-position.
/// </summary>
public sealed class MonitorInfoQualityToBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is MonitorInfoQuality quality)
        {
            return Convert(quality);
        }
        // A null or non-quality value gives a transparent brush instead of an error.
        return Brushes.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    public static SolidColorBrush Convert(MonitorInfoQuality quality)
    {
        // Brushes are looked up on every call under EgGreen, EgOrange and EgRed; each entry must
        // be a SolidColorBrush or the cast throws.
        switch (quality)
        {
            case MonitorInfoQuality.Ok:
                return (SolidColorBrush)Application.Current.Resources["EgGreen"];
            case MonitorInfoQuality.NeedsRepositioning:
                return (SolidColorBrush)Application.Current.Resources["EgOrange"];
            case MonitorInfoQuality.BadPosition:
                return (SolidColorBrush)Application.Current.Resources["EgRed"];
            default:
                // Values outside the three handled cases throw instead of falling back to a
                // colour.
                throw new NotImplementedException($"{nameof(MonitorInfoQualityToBrushConverter)} - Unexpected {nameof(MonitorInfoQuality)} {quality}");
        }
    }
}
