namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    /// <summary>An edit action that creates a cell.</summary>
    public interface ICreateCellAction
    {
    }
}
