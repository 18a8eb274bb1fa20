/*
 * Stand-in for the operating system's audio endpoint: the computer's master volume and mute, and this
 * program's own volume in the mixer. There is no sound device here, so it holds the levels it is set to
 * (0 to 100) and tells of each change of the master volume or mute, as the endpoint does.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

public class DeviceVolumeMonitor : IDeviceVolumeMonitor
{
    private bool _isMuted;
    private int _masterVolume = 50;
    private int _sessionVolume = 100;

    public event EventHandler<DeviceVolumeChangedEventArgs> DeviceVolumeChanged;

    public bool? IsMuted
    {
        get => _isMuted;
        set
        {
            if (value.HasValue && value.Value != _isMuted)
            {
                _isMuted = value.Value;
                DeviceVolumeChanged?.Invoke(this, new DeviceVolumeChangedEventArgs(_isMuted, _masterVolume));
            }
        }
    }

    public int? MasterVolume
    {
        get => _masterVolume;
        set
        {
            var volume = Math.Clamp(value ?? _masterVolume, 0, 100);
            if (volume != _masterVolume)
            {
                _masterVolume = volume;
                DeviceVolumeChanged?.Invoke(this, new DeviceVolumeChangedEventArgs(_isMuted, _masterVolume));
            }
        }
    }

    public int? SessionVolume
    {
        get => _sessionVolume;
        set => _sessionVolume = Math.Clamp(value ?? _sessionVolume, 0, 100);
    }

    public void Dispose()
    {
    }
}
