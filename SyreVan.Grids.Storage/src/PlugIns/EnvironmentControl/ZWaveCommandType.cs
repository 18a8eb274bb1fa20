using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    /// Identifies the various functions available on Z-Wave devices.
    /// </summary>
    public enum ZWaveCommandType
    {
        /// <summary>
        /// The command to turn on the device.
        /// </summary>
        [Translate( "On", "Environment Control ZWave States" )]
        On,

        /// <summary>
        /// The command to turn off the device.
        /// </summary>
        [Translate( "Off", "Environment Control ZWave States" )]
        Off,

        /// <summary>
        /// The command to set the device's dimmer level.
        /// </summary>
        [Translate( "Level", "Environment Control ZWave States" )]
        DeviceLevel,

        /// <summary>
        /// The command to set a specific device value.
        /// </summary>
        [Translate( "Custom", "Environment Control ZWave States" )]
        DeviceValue,
    }
}
