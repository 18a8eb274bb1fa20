/*
 * Settings for the Bj transmitter type, adding nothing to the shared enabled flag.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class BjSettings : TransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.Bj; }
        }
    }
}
