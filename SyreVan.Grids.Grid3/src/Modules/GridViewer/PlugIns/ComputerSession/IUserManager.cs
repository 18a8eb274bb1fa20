/*
 * Asynchronously switches to or closes the current user; switching asks for a location prompt by
 * default.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;

public interface IUserManager
{
    Task ChangeUserAsync(UserViewModel user, bool triggerLocationPrompt = true);
    Task CloseUserAsync();
}
