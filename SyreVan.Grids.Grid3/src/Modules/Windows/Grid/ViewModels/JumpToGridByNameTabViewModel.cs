/*
 * A page where the user types the name of a grid to jump to. Its static caption also labels the
 * by-name entry in the grid list.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class JumpToGridByNameTabViewModel : RenameBrowserTabViewModelBase
{
    /// <summary>
    /// Translated once, when the type is first used.
    /// </summary>
    public static string _name = StringTranslator.T("Jump to grid by name", "Grid Editor");
    public override string Name => _name;

    /// <summary>Initialises a new instance of the <see cref="JumpToGridByNameTabViewModel"/> class.</summary>
    public JumpToGridByNameTabViewModel(BrowserWindowViewModelBase window, GridByNameBrowserCommandResult result)
        : base(window, result, StringTranslator.T("grid", "Grid Browser Window"))
    {
        // Starts with an empty name, and the form status is reset afterwards so the page opens
        // clean.
        NewName = string.Empty;
        Form.ResetStatus();
    }
}
