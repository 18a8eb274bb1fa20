using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;

/// <summary>
/// A view model that represents the definition the sidebar select command in the CommandPicker
/// </summary>
public interface ICommandSidebarDefinitionViewModel
{
    string Name { get; }
    CommandCategoryViewModel Category { get; }
    ISymbol Image { get; }
    string ShortDescription { get; }
    CommandRequirement Requirement { get; }
}
