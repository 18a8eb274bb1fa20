/*
 * Stores voice parameters plus a device list ordered by preference, whose first entry is the
 * selected device.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class VoiceSettings :KeepsUnknownNodesBase, IVoiceSettings
    {
        public string Id { get; set; }

        public int Speed { get; set; }
        public int Pitch { get; set; }
        public int Volume { get; set; }

        public string DesiredCharacterName { get; set; }

        [XmlArray]
        [XmlArrayItem("Device", typeof(string))]
        public ObservableCollection<string> Devices { get; set; }

        Collection<string> IVoiceSettings.Devices => Devices;

        public VoiceSettings()
        {
            Speed = 46;
            Pitch = 50;
            Volume = 90;

            Devices = new ObservableCollection<string>();
        }

        [XmlIgnore]
        public string SelectedDevice
        {
            // Null when no devices are known.
            get => Devices.FirstOrDefault();
            set
            {
                // Moves the value to the front: with A, B, C, selecting C gives C, A, B, and an
                // unknown device is added at the front.
                Devices.Remove(value);
                Devices.Insert(0,value);
            }
        }

        /// <summary>
        /// Keeps the current order and appends only devices not already listed; it never removes
        /// any.
        /// </summary>
        public void UpdateDevices(IEnumerable<string> devices)
        {
            foreach (var device in devices)
            {
                if (!Devices.Contains(device))
                {
                    Devices.Add(device);
                }
            }
        }
    }
}
