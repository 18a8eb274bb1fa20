/*
 * Stores up to eight switch key mappings as integer children switch1 to switch8 of a "keyboard"
 * element. Child N maps to collection index N-1, so switch3 is index 2.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class SwitchKeyboardMappingCollectionSerializer : StorageSerializerBase<SwitchKeyboardMappingCollection>
{
    public override string ElementName => "keyboard";

    protected override SwitchKeyboardMappingCollection DeserializeInternal(XElement element)
    {
        // Starts from Default, then overwrites indices 0 to 7. A slot whose switchN child is
        // absent gets the default of 0, not the value from Default.
        var result = SwitchKeyboardMappingCollection.Default;

        for (var i = 1; i <= 8; i++)
        {
            result[i - 1] = element.GetElementIntValue(XmlConstants.SwitchPrefix + i, 0);
        }

        return result;
    }

    protected override void SerializeInternal(SwitchKeyboardMappingCollection value, XElement element)
    {
        // All existing children are cleared first, so no stale switchN children survive. A count
        // of 3 writes only switch1 to switch3, and entries past the eighth are never written.
        element.ReplaceNodes(string.Empty);

        for (var i = 1; i <= 8 && i <= value.Count; i++)
        {
            element.Add(new XElement(XmlConstants.SwitchPrefix + i, value[i - 1]));
        }
    }

    private static class XmlConstants
    {
        public const string SwitchPrefix = "switch";
    }
}
