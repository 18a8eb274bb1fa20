/*
 * Settings for the Uuirt transmitter type, adding nothing to the shared enabled flag.
 */
namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class UuirtSettings : TransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.Uuirt; }
        }
    }
}
