/*
 * Cell content for one photo or video file, holding its path and execution type with sort order 2.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    internal class PhotoVideoCellContent : MediaCellContentBase
    {
        public string FullPath { get; }
        public CommandExecutionType ContentExecutionType { get; }

        public PhotoVideoCellContent(string caption, string fullPath, ISymbol image, CommandExecutionType contentExecutionType)
            : base(caption, image)
        {
            FullPath = fullPath;
            ContentExecutionType = contentExecutionType;
            SortOrder = 2;
        }
    }
}
