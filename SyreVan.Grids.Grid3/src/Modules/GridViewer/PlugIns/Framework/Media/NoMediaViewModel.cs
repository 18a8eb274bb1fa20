/*
 * Abstract base for items shown by a media live cell, plus the placeholder item used when there is
 * nothing to show.
 */
using SyreVan.ComponentModel;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public abstract class MediaItemViewModel : ViewModelBase
    {
        protected MediaItemViewModel()
        {
        }
    }

    /// <summary>
    /// Placeholder that only exposes the symbol to display in place of media.
    /// </summary>
    public class NoMediaViewModel : MediaItemViewModel
    {
        private readonly ISymbol _mediaSymbol;

        public ISymbol MediaSymbol => _mediaSymbol;

        public NoMediaViewModel(ISymbol symbol)
        {
            _mediaSymbol = symbol;
        }
    }
}
