/*
 * Holds the shared state for converting a Grid2 user's grids into one Grid3 grid set. It keeps the
 * source user, the target set, a picture search service, and legacy symbol indexes taken from each
 * symbol library's "legacy.pix" entry. It also keeps a map of the set's cell style names to keys,
 * and the My Pictures list, which callers assign after construction. CreateFeatureGrid adds a
 * one-cell grid to the target set under a name the Grid2 user doesn't already use, and points a
 * jump command at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Symbols.Indexing;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Holds context for converting Grid2 grids to Grid 3.
    /// </summary>
    public class GridConverterContext
    {
        /// <summary>
        /// User from which grids are being converted.
        /// </summary>
        public User G2User { get; private set; }

        /// <summary>
        /// GridSet to which grids are being converted.
        /// </summary>
        public GridSet G3GridSet { get; private set; }

        /// <summary>
        /// Picture search service.
        /// </summary>
        public IPictureSearchService PictureSearchService { get; private set; }

        /// <summary>
        /// Legacy symbols.
        /// </summary>
        public MultiValueIndex[] LegacySymbols { get; private set; }

        /// <summary>
        /// Converted style IDs as a dictionary keyed by name.
        /// </summary>
        public Dictionary<string, string> ConvertedStyleIds { get; private set; }

        /// <summary>
        /// Images from My Pictures.
        /// </summary>
        public TextAndSymbol[] MyPictures { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GridConverterContext(User g2User, GridSet g3GridSet, IPictureSearchService pictureSearchService)
        {
            // MyPictures is not set here. GridImageConverter enumerates it for "[MYPICT]"
            // references, and a foreach over null throws, so it must be assigned first.
            G2User = g2User;
            G3GridSet = g3GridSet;
            PictureSearchService = pictureSearchService;

            // The symbol library service comes from the global service container. Libraries
            // without a "legacy.pix" entry are skipped, so LegacySymbols may be empty.
            var libraries = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();
            LegacySymbols = libraries.GetLibraryIds()
                                     .Select(id => libraries.GetLibrary(id).GetArchiveEntry("legacy.pix"))
                                     .Where(e => e != null)
                                     .Select(e => new MultiValueIndex(e))
                                     .ToArray();

            // Styles with a null name are left out. Two styles with the same name make
            // ToDictionary throw an ArgumentException.
            ConvertedStyleIds = g3GridSet.CellStyles.Styles.Where(s => s.Name != null)
                                         .ToDictionary(s => s.Name,                    // Key
                                                       s => s.Key);                    // Value
        }

        /// <summary>
        /// Creates a feature grid containing a single invisible cell with the given content.
        /// </summary>
        public void CreateFeatureGrid(Command jumpToGridCommand,
                                      string gridName,
                                      bool computerControl,
                                      Func<CellContentModel> createCellContent)
        {
            // The name must differ, ignoring case, from every Grid2 user grid name. A suffix
            // counting up from 2 is appended until it does. Example: if "Keyboard" and "Keyboard
            // 2" both exist, the result is "Keyboard 3".
            string actualGridName = gridName;
            int i = 2;
            while (G2User.GridNames.Any(x => x.Equals(actualGridName, StringComparison.OrdinalIgnoreCase)))
                actualGridName = gridName + " " + i++;

            // If the grid set already holds a grid under the chosen name, nothing is added, but
            // the command is still pointed at that name.
            if (G3GridSet.Grids[actualGridName] == null)
            {
                G3GridSet.Grids.Add(new GridContainer(G3GridSet, actualGridName)
                {
                    Grid = new Grid3.Grids.Grid(true, 1, 1)
                    {
                        ComputerControl = computerControl,
                        Cells = new CellCollection(new[]
                        {
                            new Cell
                            {
                                // A 1x1 grid with one cell at 0,0. createCellContent runs only
                                // when a new grid is actually added.
                                X = 0,
                                Y = 0,
                                Content = createCellContent()
                            }
                        })
                    }
                });
            }

            // The jump command always receives the final, possibly suffixed, name.
            JumpToGridCommandDefinition.SetGridName(jumpToGridCommand.Parameters, actualGridName);
        }
    }
}
