using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    /// <summary>
    /// The command a media auto-content cell runs: it carries the item the cell shows (a photo, a video, a folder),
    /// which lives only while the grid is open and so is never written to the grid.
    /// </summary>
    public abstract class SelectAutoContentCellCommandDefinition : InternalCommandDefinition
    {
        private const string CellContentParameterKey = "cellcontent";

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.Synchronous;

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new CellContentParameterDefinition(CellContentParameterKey);
                foreach (var definition in AutoContentParameterDefinitions)
                {
                    yield return definition;
                }
            }
        }

        protected virtual IEnumerable<ParameterDefinition> AutoContentParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

        public static CellContentBase GetCellContentParameter(ParameterDictionary parameters) => (CellContentBase)parameters[CellContentParameterKey].Value;

        public static void SetCellContentParameter(ParameterDictionary parameters, CellContentBase cellContent) => parameters[CellContentParameterKey].Value = cellContent;

        private class CellContentParameterDefinition : ParameterDefinition<CellContentBase>
        {
            public CellContentParameterDefinition(string key) : base(key, null)
            {
            }

            public override XNode SerializeValue(object value, SerializationContext context) => null;

            public override object DeserializeValue(XNode value, DeserializationContext context) => null;
        }
    }
}
