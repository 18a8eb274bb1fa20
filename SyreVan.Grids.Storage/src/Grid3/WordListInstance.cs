/*
 * Wraps a WordList for serialization. The instance always reports itself as changed, and resetting
 * the changed state does nothing.
 */
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3
{
    public class WordListInstance : SerializableUnknownNodesBase<WordListInstance>
    {
        public WordList WordList { get; set; }

        public override void ResetChanged()
        {
        }

        protected override bool GetHasChanged()
        {
            return true;
        }
    }
}
