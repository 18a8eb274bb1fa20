using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;

/// <summary>
/// Changes the program's user: the open grid set closes, the user's services change over, and the user's
/// start-up grid set (else the first of the user's grid sets) opens.
/// </summary>
public class UserManager : IUserManager
{
    public async Task ChangeUserAsync(UserViewModel user, bool triggerLocationPrompt = true)
    {
        await GridApp.SetCurrentGridSetAsync();
        GridApp.User = user;
        if (GridApp.User == null)
            return;

        var gridSet = GridApp.UserGridSets.GetGridSet(user.Settings.StartupGridSet ?? string.Empty) ?? GridApp.UserGridSets.GetGridSets().FirstOrDefault();
        if (gridSet != null)
            await GridSetItemViewModel.SetCurrentGridSetAsync(gridSet);
    }

    public async Task CloseUserAsync()
    {
        await GridApp.SetCurrentGridSetAsync();
        GridApp.User = null;
    }
}
