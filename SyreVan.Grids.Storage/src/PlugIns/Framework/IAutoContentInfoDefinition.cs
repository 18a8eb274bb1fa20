/*
 * Extends the special-cell definition with what auto-content cells add: a command description, a
 * page-command definition and indexing flags.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public interface IAutoContentInfoDefinition : ISpecialCellInfoDefinition
    {
        string CommandDescription { get; }
        AutoContentPageCommandDefinition PageCommandDefinition { get; }
        AutoContentIndexing Indexing { get; }
    }

}
