/*
 * Settings for the TCP ITachFlex transmitter, which replaces the IP address default with its own
 * and adds an IR port written as an irport element. The constructor applies the DefaultValue
 * attributes to the properties, so a new instance starts at that address and port 1.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class ITachFlexSettings : TcpTransmitterSettingsBase
    {
        public const string DefaultIPAddress = "192.168.1.70";
        public const int DefaultIrPort = 1;

        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.ITachFlex; }
        }

        [DefaultValue(DefaultIPAddress)]
        public override string IpAddress
        {
            get => base.IpAddress;
            set => base.IpAddress = value;
        }

        [XmlElement("irport")]
        [DefaultValue(DefaultIrPort)]
        public int IrPort { get; set; }

        public ITachFlexSettings()
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this, true);
        }
    }
}
