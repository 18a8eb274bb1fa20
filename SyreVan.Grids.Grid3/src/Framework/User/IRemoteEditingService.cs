/*
 * Asynchronous remote-editing operations: removing an editee user's local content for a given view
 * closing reason, and showing the prompts about data deletion, data sharing and invitations.
 */
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;

namespace SyreVan.Grids.Grid3.Framework.User;

public interface IRemoteEditingService
{
    Task DeleteLocalEditeeContentAsync(UserViewModel editeeUser, ViewClosingReason closingReason);
    /// <summary>
    /// Each prompt is awaited and yields a PlatformMessageBoxResult for the caller to branch on.
    /// </summary>
    Task<PlatformMessageBoxResult> ShowDataDeleteMessageBoxAsync(string editeeName);
    Task<PlatformMessageBoxResult> ShowDataSharingMessageBoxAsync(string remoteEditorEmail);
    Task<PlatformMessageBoxResult> ShowInviteMessageBoxAsync(string remoteEditorEmail);
}
