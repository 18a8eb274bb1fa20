/*
 * Defines a singleton auto-content indicator command whose one extra parameter carries an
 * accessory's settings, stored under the key "receiver". Static helpers read and write that
 * parameter in a parameter dictionary, and reading casts the stored value. A nested parameter
 * definition turns the settings into an XML element through the shared custom serializer and reads
 * them back. A null value stays null in both directions.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;

using System.Collections.Generic;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;

public class SelectAccessoryAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
{
    private const string AccessoryParameterKey = "receiver";

    private static SelectAccessoryAutoContentCommandDefinition _instance = null;

    public override string ID => "internal.selectreceiver";
    /// <summary>
    /// The instance is created on first access and reused for every later access.
    /// </summary>
    public static SelectAccessoryAutoContentCommandDefinition Instance => _instance ?? (_instance = new SelectAccessoryAutoContentCommandDefinition());

    private SelectAccessoryAutoContentCommandDefinition() { }

    /// <summary>
    /// A null stored value comes back as null; any value of another type makes the cast throw.
    /// </summary>
    public static AccessorySettings GetAccessory(ParameterDictionary parameters) => (AccessorySettings)parameters[AccessoryParameterKey].Value;
    public static void SetAccessory(ParameterDictionary parameters, AccessorySettings value) => parameters[AccessoryParameterKey].Value = value;

    public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when selected.", "Environment Control");

    protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
    {
        get
        {
            yield return new AccessorySettingsParameterDefinition(AccessoryParameterKey);
        }
    }

    private class AccessorySettingsParameterDefinition : ParameterDefinition<AccessorySettings>
    {
        public AccessorySettingsParameterDefinition(string key) : base(key, null) { }

        public override System.Xml.Linq.XNode SerializeValue(object value, SerializationContext context)
        {
            if (value == null) return null;
            var result = new System.Text.StringBuilder();
            CustomXmlSerializerCache.GetSerializer(typeof(AccessorySettings), false).Serialize(result, value, context);
            // The serializer writes text into a string builder, which is then parsed into an
            // XElement, so its output has to be a single well-formed root element.
            return System.Xml.Linq.XElement.Parse(result.ToString());
        }

        /// <summary>
        /// A null node gives null settings; otherwise whitespace is skipped while reading, so
        /// indentation in stored XML never reaches the serializer.
        /// </summary>
        public override object DeserializeValue(System.Xml.Linq.XNode value, DeserializationContext context)
            => value == null ? null : CustomXmlSerializerCache.GetSerializer(typeof(AccessorySettings), false)
                .Deserialize(System.Xml.XmlReader.Create(value.CreateReader(), new System.Xml.XmlReaderSettings { IgnoreWhitespace = true }), context);
    }
}
