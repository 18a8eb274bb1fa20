/*
 * Switch access configuration: the adapter type and the keyboard mappings, serialized as
 * KeyboardMapping integer elements. New instances use a joystick adapter and eight zero mappings.
 */
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class SwitchesAccessDevice : KeepsUnknownNodesBase
    {
        public SwitchAdapterType AdapterType { get; set; }

        [XmlArray]
        [XmlArrayItem("KeyboardMapping", Type = typeof(int))]
        public KeyboardMappingCollection KeyboardMappings { get; set; }

        /// <summary>
        /// Mouse and touch adapters count as pointers; every other type does not.
        /// </summary>
        public bool IsPointer => AdapterType == SwitchAdapterType.Mouse ||
                                 AdapterType == SwitchAdapterType.Touch;

        public SwitchesAccessDevice()
        {
            AdapterType = SwitchAdapterType.Joystick;
            KeyboardMappings = KeyboardMappingCollection.CreateDefault();
        }
    }
}
