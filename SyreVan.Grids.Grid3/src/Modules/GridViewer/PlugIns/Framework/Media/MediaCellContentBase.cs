/*
 * Common base for media-browser cell contents that adds a mutable sort key.
 */
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public abstract class MediaCellContentBase : CellContentBase
    {
        /// <summary>
        /// Left at 0 unless a derived class sets it. Child folder cells use 1 and photo or video
        /// cells use 2.
        /// </summary>
        public int SortOrder { get; set; }

        protected MediaCellContentBase(string caption, ISymbol image)
            : base(caption, image)
        {
        }
    }
}
