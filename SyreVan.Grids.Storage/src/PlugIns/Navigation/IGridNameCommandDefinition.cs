/*
 * Exposes a single read-only DisplayName string for implementers to supply; no setter is declared.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public interface IGridNameCommandDefinition
    {
        #region Properties

        string DisplayName { get; }

        #endregion Properties
    }
}
