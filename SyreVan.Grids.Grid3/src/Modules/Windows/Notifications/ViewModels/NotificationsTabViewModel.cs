/*
 * Shows the current user's notifications as a list of alerts and carries out the matching action
 * when one is chosen. The constructor attaches a disposable handler to the notifications
 * collection, so every change re-runs Search, which builds one result row per notification.
 * BrowserItemChosen dispatches on the notification type to open settings, install updates, restart
 * sync, resolve a Dropbox conflict, open a grid set analysis, end a remote session, update
 * firmware, change the power plan or show the privacy policy. Show hosts the tab in a single-tab
 * window and, once it closes, shuts the platform down if the application is exiting.
 */
using SyreVan;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.Models;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Translation;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using Notifications = SyreVan.Grids.Storage.Notifications;

public class NotificationsTabViewModel : BrowserTabViewModelBase
{
    /// <summary>
    /// Translated once, when the type is first used, in the "General" context; these are the two
    /// status messages for the MeterVaultIsNotActive action.
    /// </summary>
    public static readonly string _powerOptionChangeMessage = StringTranslator.T("Your power plan has been set to balanced.", "General");

    public static readonly string _powerOptionFailMessage = StringTranslator.T("Power plan could not be set to balanced, check Windows Control Panel Power Options.", "General");

    /// <summary>
    /// Used to close the viewer or editor and switch grid sets before a received analysis is
    /// opened.
    /// </summary>
    private readonly GridWindowViewModelBase _parent;

    /// <summary>
    /// Called with this tab's window and a null type for the account-related notification types.
    /// </summary>
    private readonly Func<ClosableViewModelBase, Type, Task> _openUserSettings;

    public override string Name => T("Alerts");

    public override bool IsOKVisible => false;

    public override bool CanScroll => false;

    protected override string NoSearchResultsText => T("Looks good - there are no alerts at the moment!");

    public NotificationsTabViewModel(BrowserWindowViewModelBase window, GridWindowViewModelBase parent, Func<ClosableViewModelBase, Type, Task> openUserSettings)
        : base(window)
    {
        // The collection is held in a local so the remove delegate detaches from the same instance
        // the add delegate attached to, even if GridApp.User later refers to another user.
        Notifications notifications = GridApp.User.Notifications;
        AddDisposableEventHandler(delegate (PropertyChangedEventHandler h)
        {
            notifications.PropertyChanged += h;
        }, delegate (PropertyChangedEventHandler h)
        {
            notifications.PropertyChanged -= h;
        }, OnNotificationsChanged);
        _parent = parent;
        _openUserSettings = openUserSettings;
        // Fills the list once at construction; later refreshes come from OnNotificationsChanged.
        Search(true);
    }

    private static string T(string text)
    {
        return StringTranslator.T(text, "Notifications Window");
    }

    /// <summary>
    /// Any property change on the collection, whatever its name, triggers a full search.
    /// </summary>
    private void OnNotificationsChanged(object sender, PropertyChangedEventArgs e)
    {
        Search(true);
    }

    protected override void Search(CancellationToken cancellationToken)
    {
        // Only each pair's key is used; rows are built with forTitleBar false, so launch warnings
        // and sync problems show their branded icons.
        foreach (var pair in GridApp.User.Notifications)
        {
            base.Items.Add(new NotificationSearchResultViewModel(pair.Key, false));
        }

        // When no rows were added, the base shows NoSearchResultsText instead of an empty list.
        base.NoSearchResults = base.Items.Count == 0;
    }

    /// <summary>
    /// Every path returns Cancel except a prepared update that installs, which returns Continue.
    /// </summary>
    internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase r)
    {
        // Clears the previous status first, so a status message such as the power plan result
        // reflects only this action.
        Form.ResetStatus();
        NotificationSearchResultViewModel result = (NotificationSearchResultViewModel)(object)r;
        switch (result.Model.Type)
        {
            case NotificationType.LaunchWarning:
            case NotificationType.IncorrectUserEmailAddress:
            case NotificationType.UpdateMissing:
                await _openUserSettings(Window, null);
                break;
            case NotificationType.UpdateAvailable:
                // If the install reports false, the case breaks out and Cancel is returned.
                if (ServiceContainer.GlobalInstance.GetService<IMaintenanceNotifier>().InstallPreparedUpdates())
                {
                    return BrowserItemChosenResult.Continue;
                }

                break;
            case NotificationType.SyncExclusion:
            case NotificationType.FailedSync:
                GridApp.DropboxManager.RestartSync();
                break;
            case NotificationType.DropboxConflict:
                // The conflict check runs under the form's indeterminate progress, with
                // DisableNavigation supplied so navigation stays blocked while it runs.
                await Form.DoAsyncAction(FormSubmitProgressStyle.Indeterminate, () => ResolveDropboxConflict(GridApp.User), DisableNavigation);
                break;
            case NotificationType.ReceivedAnalysis:
                // For this type the key is cast to a string and used to look up the grid set.
                GridSetItem gridSetItem = GridApp.UserGridSets.GetGridSet((string)result.Model.Key);
                // An open viewer or editor must close first; if it refuses, the action ends
                // without changing the grid set or opening the analysis.
                if (_parent.ActiveViewType == ActiveViewType.Viewer || _parent.ActiveViewType == ActiveViewType.Editor)
                {
                    if (!_parent.RequestCloseView(ViewClosingReason.ViewChanging))
                    {
                        break;
                    }

                    await _parent.SetActiveViewTypeAsync(ActiveViewType.None);
                }

                await GridSetItemViewModel.SetCurrentGridSetAsync(gridSetItem);
                // The analysis menu is only opened when the view that is active after the switch
                // is a grid viewer, and the window result is set before it.
                if (_parent.ActiveView is GridViewerViewModelBase activeView)
                {
                    await Window.SetResult(result);
                    await activeView.Menu.OpenGridSetAnalysis();
                }
                break;
            case NotificationType.RemoteSessionInProgress:
                // Navigation stays disabled while the remote support watcher is stopped on a
                // worker thread, which keeps the UI thread free during the stop.
                using (DisableNavigation())
                {
                    ILorladexSupportProcessWatcher lorladexSupport = ServiceContainer.GlobalInstance.GetService<ILorladexSupportProcessWatcher>();
                    await Task.Run(delegate
                    {
                        lorladexSupport.Stop(Form);
                    });
                }

                break;
            case NotificationType.FirmwareUpdateAvailable:
            case NotificationType.FirmwareUpdateFailed:
                {
                    // A key that does not implement IFirmwareUpdate leaves this case with no
                    // action.
                    if (result.Model.Key is not IFirmwareUpdate firmware)
                    {
                        break;
                    }

                    var firmwareService = ServiceContainer.GlobalInstance.GetService<IFirmwareUpdater>();
                    using (DisableNavigation())
                    {
                        using (Window.DisableWindowClosing())
                        {
                            // Both navigation and window closing are blocked for the whole update.
                            // ContinueWith runs the completion callback whether the update
                            // succeeded or faulted, passing t.Exception, which is null on success,
                            // so an update failure is handed to the service rather than thrown
                            // here.
                            await firmware.UpdateAsync(Form).ContinueWith(t => firmwareService.OnFirmwareUpdateCompleted(firmware, Form, t.Exception));
                        }
                    }

                    break;
                }
            case NotificationType.MeterVaultIsNotActive:
                {
                    // A true result is reported as information and a false one as an error, each
                    // with its matching message.
                    bool ok = ServiceContainer.GlobalInstance.GetService<IPowerMonitor>().SetPowerOption(PowerOption.Balanced);
                    FormSubmissionResponseSeverity severity = ok ? FormSubmissionResponseSeverity.Information : FormSubmissionResponseSeverity.Error;
                    Form.SetStatusSubmissionResponse(severity, ok ? _powerOptionChangeMessage : _powerOptionFailMessage);
                    break;
                }
            case NotificationType.PrivacyPolicyUpdated:
                {
                    // The policy URL is built from the UI locale's name and opened in a browser
                    // tab inside this window.
                    var url = OnlineGridsConnector.GetPrivacyPolicyUri(ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale().Name);
                    var privacyPolicy = new WebBrowserTabViewModel(Window, T("Privacy Policy"), new Uri(url));
                    GoToPage(privacyPolicy);
                    // MarkAsReadAsync is not awaited, so the local notification entry is cleared
                    // without waiting for the service.
                    ServiceContainer.GlobalInstance.GetService<IPrivacyPolicyUpdateNotificationService>().MarkAsReadAsync();
                    GridApp.User.Notifications[NotificationType.PrivacyPolicyUpdated] = null;
                    break;
                }
        }

        return BrowserItemChosenResult.Cancel;
    }

    /// <summary>
    /// Fetches the member record to obtain its Dropbox token, then applies those credentials; the
    /// conflict notification is cleared only when the check invokes the callback.
    /// </summary>
    private async Task ResolveDropboxConflict(UserViewModel user)
    {
        OnlineGridsMember onlineGridsMember = await OnlineGridsService.CreateClient(user).GetMemberAsync(CancellationToken.None);
        await DropboxAuthenticationViewModel.CheckForExistingFilesAndApplyCredentials(this, onlineGridsMember.DropboxOAuth2Token, user, delegate
        {
            user.Notifications[NotificationType.DropboxConflict] = null;
        });
    }

    /// <summary>
    /// The window receives a factory rather than a tab so it can build the tab with its own window
    /// reference; the window is 570 by 400 with a "Close" button.
    /// </summary>
    public static async Task Show(GridWindowViewModelBase parent, Func<ClosableViewModelBase, Type, Task> openUserSettings)
    {
        Func<BrowserWindowViewModelBase, BrowserTabViewModelBase> func = (BrowserWindowViewModelBase x) => new NotificationsTabViewModel(x, parent, openUserSettings);
        string iconPath = "\\Resources\\WindowIcons\\grid3.png";
        string text = StringTranslator.T("Close", "General");
        using (SingleTabBrowserWindowViewModel viewModel = new SingleTabBrowserWindowViewModel(func, iconPath, new Size(570.0, 400.0), text))
        {
            // The using block disposes the window view model once the shown window's task
            // completes.
            await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                .ShowSingleTabBrowserWindowAsync(viewModel, parent);
        }
        // Runs after the window has closed, so an exit requested while the alerts were showing
        // ends with a platform shutdown.
        if (GridApp.IsExiting)
        {
            ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().Shutdown();
        }
    }
}
