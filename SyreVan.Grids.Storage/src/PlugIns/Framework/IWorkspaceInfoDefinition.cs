/*
 * Adds only an edit-mode text to the special-cell definition contract.
 */
namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public interface IWorkspaceInfoDefinition : ISpecialCellInfoDefinition
    {
        string EditModeText { get; }
    }
}
