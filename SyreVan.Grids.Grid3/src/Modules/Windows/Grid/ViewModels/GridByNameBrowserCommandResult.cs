using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridByNameBrowserCommandResult : GridBrowserCommandResult, IRenameResult
{
    string _newName;

    /// <summary>Initialises a new instance of the <see cref="GridByNameBrowserCommandResult"/> class.</summary>
    // ReSharper disable once IdentifierTypo
    public GridByNameBrowserCommandResult() 
        : base(JumpToGridByNameTabViewModel._name, JumpToGridCommandDefinition.Instance)
    {
    }

    public string NewName { get => _newName; set { _newName = value; NotifyOfPropertyChange(nameof(NewName)); } }
}
