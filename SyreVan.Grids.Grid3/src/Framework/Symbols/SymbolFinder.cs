using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Framework.Symbols
{
    public class SymbolFinder
    {
        private readonly IPictureSearchService _pictureSearchService;
        private readonly List<IPictureSearchSource> _pictureSearchSources;

        /// <summary>Initialises a new instance of the SymbolFinder class using the specified GridSetViewModel.</summary>
        /// <param name="gridSet">The GridSetViewModel to use to initialise the symbol finder</param>
        public SymbolFinder(GridSetViewModel gridSet) :
            this(gridSet.Settings.ShowSymbols ? gridSet.Locale.PictureSearch : null, gridSet.Settings.PictureSearch.PictureSearchKeys)
        {
        }

        /// <summary>Initialises a new instance of the SymbolFinder class using the specified picture search service and picture search keys.</summary>
        /// <param name="pictureSearchService">The IPictureSearchService to use</param>
        /// <param name="pictureSearchKeys">The picture search keys to use</param>
        public SymbolFinder(IPictureSearchService pictureSearchService, List<string> pictureSearchKeys)
        {
            _pictureSearchService = pictureSearchService;
            _pictureSearchSources = _pictureSearchService?.AvailableSources
                .Where(ps => ps.SourceType == PictureSearchSourceType.BuiltIn)
                .Where(ps => pictureSearchKeys.Contains(ps.Name))
                .ToList();
        }

        /// <summary>Finds a symbol with the specified name, or null if not found.</summary>
        /// <param name="name">The name of the symbol to search for</param>
        /// <returns>The symbol if found, or null if not found</returns>
        public ISymbol FindSymbol(string name)
        {
            return _pictureSearchService?.Search(name, PredictiveSearch.On, _pictureSearchSources)
                .FirstOrDefault()?.Image;
        }
    }
}
