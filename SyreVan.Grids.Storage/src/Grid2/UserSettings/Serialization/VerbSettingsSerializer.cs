/*
 * Stores the single verb option SkipIdentical as the "skipidentical" child of a "verbs" element.
 * The default passed when reading is true, so the option is on unless the stored value says
 * otherwise.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class VerbSettingsSerializer : StorageSerializerBase<VerbSettings>
{
    public override string ElementName => "verbs";

    protected override VerbSettings DeserializeInternal(XElement element)
    {
        return new VerbSettings
        {
            SkipIdentical = element.GetElementBoolValue(XmlConstants.SkipIdentical, true),
        };
    }

    protected override void SerializeInternal(VerbSettings value, XElement element)
    {
        element.ReplaceElementValue(XmlConstants.SkipIdentical, value.SkipIdentical, false);
    }

    private static class XmlConstants
    {
        public const string SkipIdentical = "skipidentical";
    }
}
