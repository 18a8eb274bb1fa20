/*
 * Settings for the ServusIr transmitter type, adding nothing to the shared enabled flag.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class ServusIrSettings : TransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.ServusIr; }
        }
    }
}
