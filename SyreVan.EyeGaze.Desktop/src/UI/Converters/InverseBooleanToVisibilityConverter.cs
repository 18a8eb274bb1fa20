/*
 * Reverses the usual boolean-to-visibility mapping: true collapses the element, and any other
 * value shows it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SyreVan.EyeGaze.Desktop.UI.Converters;

[ValueConversion(typeof(bool), typeof(Visibility))]
public sealed class InverseBooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-bool value counts as false and gives Visible.
        return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "This is not possible with an interface")]
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Hidden and Collapsed both map back to true; a non-Visibility value gives false.
        return value is Visibility && (Visibility)value != Visibility.Visible;
    }
}
