/*
 * Cell content for moving up one folder level in a media browser. Its caption is the translated
 * "Up" and its image is a library folder-up symbol.
 */
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    internal class ParentFolderCellContent : MediaCellContentBase
    {
        public override bool IsAutoContentNavigator => true;

        /// <summary>
        /// SortOrder is left at its default of 0, unlike child folder cells at 1 and photo or video
        /// cells at 2.
        /// </summary>
        public ParentFolderCellContent()
            : base(StringTranslator.T("Up", "Auto Content"), new LibrarySymbol("[GRID3X]folder_up.wmf"))
        {
        }
    }
}
