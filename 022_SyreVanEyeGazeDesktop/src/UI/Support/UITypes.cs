using System;
using System.Windows.Media;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.UI
{
    /// <summary>What the calibration target is doing.</summary>
    public enum CalibrationTargetState
    {
        Stationary,
        Moving,
        Changing,
    }
}

namespace SyreVan.EyeGaze.UI
{
    /// <summary>A view model whose screen bounds can change without the view knowing.</summary>
    public interface IScreenBoundsChanged : IScreenBounds
    {
        event EventHandler ScreenBoundsChanged;
    }
}

namespace SyreVan.UI.Converters
{
    public static class ColorToBrushConverter
    {
        public static SolidColorBrush Convert(SyreVan.Common.Color color)
        {
            var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
            brush.Freeze();
            return brush;
        }
    }
}
