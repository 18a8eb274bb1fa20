/*
 * Defines a single shared internal command whose one parameter is a hot spot, stored under the
 * "element" key of a ParameterDictionary and read or written through the static GetElement and
 * SetElement helpers.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;

public class ActivateSpecificElementCommandDefinition : InternalCommandDefinition
{
    private const string ElementParameterKey = "element";

    /// <summary>
    /// Parameter definition for a HotSpot with a null default; both XML conversions throw
    /// NotSupportedException, so this parameter cannot be serialized or deserialized through it.
    /// </summary>
    private class HotSpotParameterDefinition : ParameterDefinition<HotSpot>
    {
        public HotSpotParameterDefinition(string key)
            : base(key, null)
        {
        }

        public override object DeserializeValue(XNode value, DeserializationContext context)
        {
            throw new System.NotSupportedException();
        }

        public override XNode SerializeValue(object value, SerializationContext context)
        {
            throw new System.NotSupportedException();
        }
    }

    private static ActivateSpecificElementCommandDefinition _instance;

    public const string CommandID = "internal.activateelement";

    public static ActivateSpecificElementCommandDefinition Instance
    {
        get
        {
            // The first access creates the instance and later ones return it; the private
            // constructor stops other code from creating more.
            return _instance ?? (_instance = new ActivateSpecificElementCommandDefinition());
        }
    }

    private ActivateSpecificElementCommandDefinition()
    {
    }

    public override string ID
    {
        get
        {
            return CommandID;
        }
    }

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
    {
        return CommandExecutionType.SingleAction;
    }

    public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
    {
        get
        {
            yield return new HotSpotParameterDefinition(ElementParameterKey);
        }
    }

    public static HotSpot GetElement(ParameterDictionary parameters)
    {
        // A null value comes back as null, while a value of any other type throws
        // InvalidCastException.
        return (HotSpot) parameters[ElementParameterKey].Value;
    }

    public static void SetElement(ParameterDictionary parameters, HotSpot value)
    {
        parameters[ElementParameterKey].Value = value;
    }
}
