/*
 * Stores the main voice speed as an integer "speed" child of a "mainspeech" element. It is read
 * with a default of 46 and written back as it is.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class VoiceSettingsSerializer : StorageSerializerBase<VoiceSettings>
{
    public override string ElementName => "mainspeech";

    protected override VoiceSettings DeserializeInternal(XElement element) => new()
    {
        Speed = element.GetElementIntValue(XmlConstants.Speed, 46)
    };

    protected override void SerializeInternal(VoiceSettings value, XElement element) => element.ReplaceElementValue(XmlConstants.Speed, value.Speed, false);

    private static class XmlConstants
    {
        public const string Speed = "speed";
    }
}
