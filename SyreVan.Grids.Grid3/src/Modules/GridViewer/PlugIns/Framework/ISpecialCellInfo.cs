/*
 * Gives access to the special cell definition an object carries.
 */
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public interface ISpecialCellInfo
{
    ISpecialCellInfoDefinition Info { get; }
}
