/*
 * Cell content for a subfolder entry in a media browser; it acts as an auto-content navigator and
 * carries sort order 1.
 */
using System.IO;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    internal class ChildFolderCellContent : MediaCellContentBase
    {
        public override bool IsAutoContentNavigator => true;

        /// <summary>
        /// The caption is only the last path segment, so "Media/Trips" shows as "Trips".
        /// </summary>
        public ChildFolderCellContent(string folderName, ISymbol image)
            : base(Path.GetFileName(folderName), image)
        {
            SortOrder = 1;
        }
    }
}
