/*
 * EasyWave transmitter settings, a serial-transmitter subtype that adds a list of named buttons
 * serialized as buttons/button elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class EasyWaveSettings : SerialTransmitterSettingsBase
    {
        /// <summary>
        /// The type is fixed and needs no stored data.
        /// </summary>
        public override TransmitterType TransmitterType
        {
            get { return TransmitterType.EasyWave; }
        }

        [XmlArray("buttons")]
        [XmlArrayItem("button", typeof(EasyWaveButtonSettings))]
        public List<EasyWaveButtonSettings> Buttons { get; set; }

        /// <summary>
        /// Buttons starts empty on a new instance, never null.
        /// </summary>
        public EasyWaveSettings()
        {
            Buttons = new List<EasyWaveButtonSettings>();
        }
    }
}
