/*
 * Device connection state and text, change notifications, manual reconnection, and a notice when
 * the system goes to sleep or wakes.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze.Device;

public interface IDeviceStatus
{
    void RefreshConnection();
    EyeGazeDeviceStatus Status { get; }
    string StatusText { get; }
    event EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> ConnectionStatusChanged;
    void PowerStatusChanged(bool goingToSleep);
}
