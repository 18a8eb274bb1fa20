using System;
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
