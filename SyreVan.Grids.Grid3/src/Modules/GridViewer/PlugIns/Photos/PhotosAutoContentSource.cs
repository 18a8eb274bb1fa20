/*
 * Builds and caches the cells shown by the photos auto-content area from a MediaNavigator: an
 * optional parent-folder cell first, then one cell per subfolder, then one per file. GetItems
 * builds the list under a lock the first time it is called and reuses it on later calls.
 * InvalidateContent disposes those cells, drops the list and raises a change notification, so the
 * next GetItems call rebuilds from the navigator's current folder. Media cells supply their own
 * sort order and one select command each.
 */
#region Using directives

using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Photos.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;
using SyreVan.Symbols;
using SyreVan.Translation;

#endregion

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos
{
    internal class PhotosAutoContentSource : AutoContentSource
    {
        #region Fields

        private readonly MediaNavigator _mediaNavigator;

        #endregion

        /// <summary>
        /// The caption is the translated "Photo {0}" pattern filled with the index; before
        /// translation, index 3 gives "Photo 3".
        /// </summary>
        public static CellContentBase CreateSampleContent(int index)
        {
            return new CellContent(string.Format(StringTranslator.T("Photo {0}", "Auto Content"), index), new LibrarySymbol(@"[GRID3X]photo.wmf"));
        }

        public PhotosAutoContentSource(MediaNavigator mediaNavigator)
        {
            _mediaNavigator = mediaNavigator;
        }

        private readonly object _itemsLock = new object();
        private List<MediaCellContentBase> _items;

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            lock (_itemsLock)
            {
                // The list is built only once. Later calls return the same list until
                // InvalidateContent sets it back to null.
                if (_items == null)
                {
                    _items = new List<MediaCellContentBase>();
                    // The parent cell is added first, so it comes before the folders and files.
                    if (_mediaNavigator.HasParent)
                        _items.Add(new ParentFolderCellContent());
                    _items.AddRange(_mediaNavigator.FolderNames.Select(f => new ChildFolderCellContent(f, new LibrarySymbol(@"[GRID3X]folder_photos.wmf"))));
                    _items.AddRange(_mediaNavigator.Files.Select(e => new PhotoVideoCellContent(e.Caption, e.FullPath, e.GetSymbol(), CommandExecutionType.DefaultCommand)));
                }
            }

            // This source never supplies an extra item for the last page.
            optionalLastPageItem = null;

            return _items;
        }

        public override AutoContentInfoDefinitionBase CellInfo => PhotosAutoContentCellInfo.Instance;

        public override int GetSortOrder(CellContentBase cellContent)
        {
            // Cells that are not media cells fall back to the base ordering.
            return (cellContent is MediaCellContentBase mediaCellContent) ? mediaCellContent.SortOrder : base.GetSortOrder(cellContent);
        }

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            // Any other cell gets an empty command sequence.
            if (cellContent is MediaCellContentBase)
                yield return PhotosSelectAutoContentCellCommandDefinition.CreateCommand(cellContent);
        }

        /// <summary>
        /// Each cached cell is disposed before the list is dropped. goToFirstPage is passed on to
        /// listeners through RaiseAutoContentChanged.
        /// </summary>
        internal void InvalidateContent(bool goToFirstPage = true)
        {
            lock (_itemsLock)
            {
                if (_items != null)
                {
                    foreach (var item in _items)
                        item.Dispose();
                    _items = null;
                }
            }

            // The notification is raised even when nothing was cached yet.
            RaiseAutoContentChanged(goToFirstPage, true);
        }
    }
}
