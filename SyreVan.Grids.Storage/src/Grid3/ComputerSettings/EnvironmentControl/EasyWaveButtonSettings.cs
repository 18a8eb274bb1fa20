/*
 * One button of an EasyWave transmitter, stored as a tag attribute with the button name as the
 * element's text.
 */
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class EasyWaveButtonSettings : KeepsUnknownNodesBase
    {
        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlText]
        public string Name { get; set; }
    }
}
