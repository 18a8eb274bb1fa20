/*
 * Carries a mute flag and a volume level to DeviceVolumeChanged handlers; both are set only by the
 * constructor.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    public class DeviceVolumeChangedEventArgs : EventArgs
    {
        public DeviceVolumeChangedEventArgs(bool isMuted, int currentVolume)
        {
            IsMuted = isMuted;
            CurrentVolume = currentVolume;
        }

        public bool IsMuted { get; private set; }
        public int CurrentVolume { get; private set; }
    }
}
