using System;

namespace SyreVan.EyeGaze.Device;

/// <summary>The computer's power and hardware changes that the eye gaze cameras react to.</summary>
public interface IHardwareEvents
{
    event EventHandler<PowerModeChangedEventArgs> PowerModeChanged;

    /// <summary>A device was plugged in or removed.</summary>
    event EventHandler HardwareChanged;
}
