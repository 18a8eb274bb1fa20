/*
 * Settings for the TCP IrTrans transmitter, which overrides the IP address only to attach its own
 * DefaultValue. The constructor applies the DefaultValue attributes, so a new instance starts at
 * that address.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class IrTransSettings : TcpTransmitterSettingsBase
    {
        public const string DefaultIPAddress = "192.168.1.5";

        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.IrTrans; }
        }

        [DefaultValue(DefaultIPAddress)]
        public override string IpAddress
        {
            get => base.IpAddress;
            set => base.IpAddress = value;
        }

        public IrTransSettings()
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this, true);
        }
    }
}
