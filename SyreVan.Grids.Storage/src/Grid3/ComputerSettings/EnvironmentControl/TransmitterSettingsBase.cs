/*
 * Abstract bases for transmitter settings. Each kind reports a fixed TransmitterType and an
 * enabled flag held in the enabled attribute. Serial kinds add a port element, and TCP kinds add
 * an ipaddress element that is virtual so subclasses can give their own default.
 */
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public abstract class TransmitterSettingsBase : KeepsUnknownNodesBase
    {
        public abstract TransmitterType TransmitterType { get; }

        [XmlAttribute("enabled")]
        public bool IsEnabled { get; set; }
    }

    public abstract class SerialTransmitterSettingsBase : TransmitterSettingsBase
    {
        [XmlElement("port")]
        public string Port { get; set; }
    }

    public abstract class TcpTransmitterSettingsBase : TransmitterSettingsBase
    {
        [XmlElement("ipaddress")]
        public virtual string IpAddress { get; set; }
    }
}
