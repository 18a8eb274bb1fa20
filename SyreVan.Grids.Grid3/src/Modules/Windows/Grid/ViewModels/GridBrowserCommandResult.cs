/*
 * A search result standing for a navigation command. It shows the command's first symbol, or none
 * when the command has no symbols, and uses the navigation category's default colour as its
 * background.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridBrowser.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridBrowserCommandResult : SearchResultViewModel<CommandDefinition>
{
    public Common.Color Background => CommandCategories.Navigation.DefaultColour;

    /// <summary>Initialises a new instance of the <see cref="GridBrowserCommandResult"/> class.</summary>
    // ReSharper disable once IdentifierTypo
    public GridBrowserCommandResult(string name, CommandDefinition command) 
        : base(name, command.GetSymbols().FirstOrDefault(), command)
    {
    }
}
