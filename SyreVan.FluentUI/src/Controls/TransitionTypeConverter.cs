/*
 * Converts between the SyreVan PageTransitionType and the MahApps TransitionType so a binding can
 * drive a transitioning control's Transition from a page setting.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MahApps.Metro.Controls;
using SyreVan.ComponentModel;

namespace SyreVan.FluentUI.Controls;

public sealed class TransitionTypeConverter : IValueConverter
{
    /// <summary>
    /// Vertical slides become Up, horizontal slides become Left, and Fade, Auto and Pop all become
    /// Default; any other value throws, and a non-PageTransitionType value fails the cast.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch ((PageTransitionType)value)
        {
            case PageTransitionType.SlideVertical:
                return TransitionType.Up;
            case PageTransitionType.SlideHorizontal:
                return TransitionType.Left;
            case PageTransitionType.Fade:
                return TransitionType.Default;
            case PageTransitionType.Left:
                return TransitionType.Left;
            case PageTransitionType.Right:
                return TransitionType.Right;
            case PageTransitionType.Auto:
            case PageTransitionType.Pop:
                return TransitionType.Default;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }



    /// <summary>
    /// Only Default, Left and Right are matched here; Up, Down and every other TransitionType fall
    /// to SlideVertical.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch ((TransitionType)value)
        {
            case TransitionType.Default:
                return PageTransitionType.Fade;
            case TransitionType.Left:
                return PageTransitionType.SlideHorizontal;
            case TransitionType.Right:
                return PageTransitionType.Fade;
            default:
                return PageTransitionType.SlideVertical;
        }
    }
}
