/*
 * Settings for the serial ZWave transmitter and its named devices. Each device is written as a
 * device element whose tag attribute holds the node number after a fixed prefix and whose text is
 * the name.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Translation;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class ZWaveDeviceSettings : KeepsUnknownNodesBase
    {
        private const string DeviceKeyPrefix = "NodeID_";

        [XmlIgnore]
        public Byte ID
        {
            // Tag NodeID_12 gives 12; a null or short tag, non-numeric digits or a number above
            // 255 throw, and the prefix text itself is not checked.
            get { return Convert.ToByte(Tag.Substring(DeviceKeyPrefix.Length)); }
            set { Tag = DeviceKeyPrefix + value.ToString(); }
        }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlText]
        public string Name { get; set; }
    }

    public class ZWaveSettings : SerialTransmitterSettingsBase
    {
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.ZWave; }
        }

        [XmlArray("devices")]
        [XmlArrayItem("device", typeof(ZWaveDeviceSettings))]
        public System.Collections.ObjectModel.ObservableCollection<ZWaveDeviceSettings> Devices { get; set; }

        public ZWaveSettings()
        {
            Devices = new System.Collections.ObjectModel.ObservableCollection<ZWaveDeviceSettings>();
        }

        public string GetDeviceName(Int32 id, string protocol = null)
        {
            // Each comparison parses a device's tag, so a bad tag ahead of the match throws; an
            // unknown id yields a label such as "7: Unknown".
            var device = Devices.FirstOrDefault(x => x.ID == id);
            return (device != null) ? device.Name : string.Format("{0}: {1}", id, protocol ?? StringTranslator.T("Unknown", "Miscellaneous"));
        }
    }
}
