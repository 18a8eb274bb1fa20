/*
 * Holds the DPI scaling shared by converters: Convert scales a value with DpiHelper and
 * ConvertBack applies the inverse.
 */
using System;
using SyreVan.Common;
using SyreVan.UI;

namespace SyreVan.EyeGaze.Desktop.UI.Converters;

/// <summary>
/// I didn't want to use a piece of a converter into a different converter, but I didn't want to duplicate this code.
/// </summary>
public static class DpiConverterHelper
{
    public static object Convert(object value)
    {
        if (value is Point point)
        {
            return DpiHelper.AdjustPoint(point);
        }
        else if (value.IsNumber())
        {
            return DpiHelper.XRatio * System.Convert.ToDouble(value);
        }
        throw new InvalidOperationException("Unsupported value for DpiConverter");
    }

    public static object ConvertBack(object value)
    {
        if (value is Point point)
        {
            return DpiHelper.AdjustPointInverse(point);
        }
        else if (value.IsNumber())
        {
            // Uses the inverse horizontal ratio, so ConvertBack undoes Convert for scalars.
            return DpiHelper.InverseXRatio * System.Convert.ToDouble(value);
        }
        throw new InvalidOperationException("Unsupported value for DpiConverter");
    }

    /// <summary>
    /// Covers the built-in integral and floating-point types plus decimal; char and bool are not
    /// counted as numbers.
    /// </summary>
    private static bool IsNumber(this object value)
    {
        return value is sbyte
                || value is byte
                || value is short
                || value is ushort
                || value is int
                || value is uint
                || value is long
                || value is ulong
                || value is float
                || value is double
                || value is decimal;
    }
}
