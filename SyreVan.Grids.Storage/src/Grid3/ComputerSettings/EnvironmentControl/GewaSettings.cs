/*
 * Settings for the Gewa transmitter type, adding nothing to the shared enabled flag.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class GewaSettings : TransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.Gewa; }
        }
    }
}
