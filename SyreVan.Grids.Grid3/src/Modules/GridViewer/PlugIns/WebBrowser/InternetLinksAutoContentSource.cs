/*
 * Supplies auto-content cells built from a list of HotSpot links, one InternetLinkCellContent per
 * hotspot, and gives each of those cells a command that activates its element. UpdateLinks
 * rebuilds the item list and raises a change notification, but does nothing when the new list
 * matches the previous one element by element. The constructor runs UpdateLinks, so the item list
 * exists from creation on. GetItems and TypedItems both return that same list and never add a
 * last-page item.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Framework.WebBrowser.UrlHandlers;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    internal class InternetLinksAutoContentSource : AutoContentSource
    {
        /// <summary>
        /// The index fills the {0} placeholder in the translated "Web link" label, for example
        /// index 2 gives "Web link 2".
        /// </summary>
        public static CellContentBase CreateSampleContent(int index)
        {
            return new CellContent(string.Format(StringTranslator.T("Web link {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]link.wmf"));
        }

        private IReadOnlyList<HotSpot> _previousHotSpots;
        private List<InternetLinkCellContent> _items;

        public override AutoContentInfoDefinitionBase CellInfo
        {
            get
            {
                return LinksAutoContentInfo.Instance;
            }
        }

        internal List<InternetLinkCellContent> TypedItems
        {
            get
            {
                return _items;
            }
        }

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            return _items;
        }

        public void UpdateLinks(IReadOnlyList<HotSpot> hotSpots, bool moveToFirstPage)
        {
            // SequenceEqual compares the lists element by element using HotSpot equality, so
            // passing an equal list again causes no rebuild and no change event. A null list on
            // either side always forces a rebuild.
            if (_previousHotSpots != null && hotSpots != null && _previousHotSpots.SequenceEqual(hotSpots))
            {
                return;
            }
            _previousHotSpots = hotSpots;

            // A null hotspot list produces an empty item list, never a null one.
            _items = (hotSpots ?? Enumerable.Empty<HotSpot>()).Select(e => new InternetLinkCellContent(e)).ToList();
            RaiseAutoContentChanged(moveToFirstPage, true);
        }

        public InternetLinksAutoContentSource(IReadOnlyList<HotSpot> elements)
        {
            UpdateLinks(elements, true);
        }

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
        {
            // Cells of any other type get no commands.
            if (!(cellContent is InternetLinkCellContent))
            {
                yield break;
            }

            var command = new Command(ActivateSpecificElementCommandDefinition.Instance);
            // The command carries the cell's own element as its parameter, so running it activates
            // that specific link.
            ActivateSpecificElementCommandDefinition.SetElement(command.Parameters, ((InternetLinkCellContent)cellContent).Element);
            yield return command;
        }

        public override bool AlwaysVisible
        {
            get
            {
                return true;
            }
        }
    }
}
