/*
 * EvoAssist transmitter settings built on the TCP base. They report a fixed transmitter type and
 * give the IP address a DefaultValue attribute.
 */
using System.ComponentModel;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class EvoAssistSettings : TcpTransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.EvoAssist; }
        }

        /// <summary>
        /// The override carries this DefaultValue; get and set only forward to the base.
        /// </summary>
        [DefaultValue("192.168.1.200")]
        public override string IpAddress
        { 
            get { return base.IpAddress; }
            set { base.IpAddress = value; }
        }

        public EvoAssistSettings()
        {
            // Applies the DefaultValue attributes to this object's properties at construction, so
            // the IP address starts at its attribute value.
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this, true);
        }
    }
}
