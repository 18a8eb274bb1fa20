/*
 * Settings for the Nuvoton transmitter type, which uses the serial port setting unchanged.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class NuvotonSettings : SerialTransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.Nuvoton; }
        }
    }
}
