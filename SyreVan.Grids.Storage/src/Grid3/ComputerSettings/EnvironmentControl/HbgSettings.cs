/*
 * Settings for the Hbg transmitter type, which uses the serial port setting unchanged.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class HbgSettings : SerialTransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.Hbg; }
        }
    }
}
