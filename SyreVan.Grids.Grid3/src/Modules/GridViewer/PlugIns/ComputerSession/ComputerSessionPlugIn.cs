/*
 * Keeps a secondary display in step with the chat workspace and the user's settings, and runs
 * menu, update-check and user-switch actions for the command handler. The display service is
 * resolved once in the constructor and used by every display path. On each grid change, the
 * previous workspace type and Symoji-viewer presence are compared with the new ones to decide
 * whether to clear the display, refill it or leave it alone. Toggles and settings changes update
 * the grid viewer's indicator status and raise the two events so bound live cells can refresh.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Users;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerSession;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Symoji.LiveCells;
using SyreVan.Logging;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Translation;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession
{
    public class ComputerSessionPlugIn : PlugInBase
    {

        /// <summary>
        /// Resolved once in the constructor; later power, clear and text calls all go through this
        /// instance.
        /// </summary>
        private ISecondaryDisplayService _secondaryDisplayService;
        /// <summary>
        /// Raised after the second screen's power state changes and on any user settings change.
        /// </summary>
        public event EventHandler SecondScreenStatusChanged;
        /// <summary>
        /// Raised after the symbol mode changes and on any user settings change.
        /// </summary>
        public event EventHandler SecondScreenSymbolsChanged;
        /// <summary>
        /// Workspace type of the previous grid; it starts null, so the first Chat grid counts as
        /// entering chat.
        /// </summary>
        private string _prevWorkSpaceType;
        /// <summary>
        /// Whether the previous grid held a Symoji viewer cell; it starts false.
        /// </summary>
        private bool _prevGridHasSymojiViewer;

        public ComputerSessionPlugIn(ComputerSessionPlugInDefinition definition, GridViewer gridViewer)
            : base(definition, gridViewer)
        {
            _secondaryDisplayService = ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>();
        }

        /// <summary>
        /// Reads and writes IsMenuBarVisible through delegates, so ToggleCommandUtility decides the
        /// new value from the current one and the action.
        /// </summary>
        internal void UpdateMenu(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => GridViewer.IsMenuBarVisible, v =>
            {
                GridViewer.IsMenuBarVisible = v;
            }, action);
        }

        /// <summary>
        /// Refreshes both indicators first, then compares the new grid against the stored previous
        /// state. Both fields are updated last, so each call compares against the grid that came
        /// just before it.
        /// </summary>
        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            base.OnGridChanged(gridChangedEventArgs);

            UpdateSecondScreenIndicatorStatus();
            UpdateSecondScreenSymbolIndicatorStatus();

            var hasSymojiViewer = HasSymojiViewerCell(gridChangedEventArgs.GridViewModel);
            var workSpaceType = gridChangedEventArgs.GridViewModel.WorkspaceType;

            // Leaving Chat (Chat to Home, for example) clears the display. Between two non-chat
            // grids, it is cleared only if Symoji-viewer presence differs, such as false then
            // true.
            if ((workSpaceType != "Chat" && (_prevWorkSpaceType == "Chat" || _prevGridHasSymojiViewer != hasSymojiViewer))) //Left chat or changed symoji viewer clears screen
            {
                _secondaryDisplayService.Clear();
            }
            else if (workSpaceType == "Chat" && _prevWorkSpaceType != "Chat") //Entered chat writes to screen
            {
                var speechSettings = GridApp.User.Settings.SpeechSettings;
                // In sentence-only speech mode, only a finished last sentence is shown. In every
                // other speech mode, the whole chat text is sent.
                if (speechSettings.SpeakSentences && !speechSettings.SpeakWords && !speechSettings.SpeakLetters)
                {
                    //Check for chat bar text before trying to show. 
                    if (!string.IsNullOrEmpty(GridViewer.CurrentWorkspacePlugIn.Context?.Text.Text))
                    {
                        var lastSentence = GridViewer.CurrentWorkspacePlugIn.Context.Text.SplitIntoSentences().LastOrDefault();
                        // For chat text "Hi. How are", the last sentence "How are" does not end in
                        // punctuation. The display is then cleared only if the previous grid had a
                        // Symoji viewer; otherwise it is left as it was.
                        if (lastSentence != null && Characters.IsSentencePunctuation(lastSentence.Text.Last()))
                        {
                            RefreshSecondScreenWithText(lastSentence, GridViewer);
                        }
                        else if (_prevGridHasSymojiViewer)
                        {
                            _secondaryDisplayService.Clear();
                        }
                    }
                    else
                    {
                        _secondaryDisplayService.Clear();
                    }
                }
                else if (GridViewer.CurrentWorkspacePlugIn.Context != null)
                {
                    RefreshSecondScreenWithText(GridViewer.CurrentWorkspacePlugIn.Context.Text, GridViewer);
                }
            }

            // Recorded on every path, including the ones that cleared or changed nothing.
            _prevWorkSpaceType = workSpaceType;
            _prevGridHasSymojiViewer = hasSymojiViewer;
        }

        /// <summary>
        /// True if any cell's content has the Symoji live cell subtype. It assumes every cell has
        /// non-null content.
        /// </summary>
        private bool HasSymojiViewerCell(GridViewModel gridViewModel)
        {
            return gridViewModel.Cells.Select(c => c.Content).Any(c => c.CellSubType == SymojiLiveCellInfo.Instance.CellSubType);
        }

        /// <summary>
        /// Raises both events before the indicators and text are refreshed, so listeners see the
        /// new settings. The chat text is re-sent only when the current grid is a Chat workspace
        /// with a text context.
        /// </summary>
        protected override void OnUserSettingsChanged()
        {
            base.OnUserSettingsChanged();
            SecondScreenStatusChanged?.Invoke(this, EventArgs.Empty);
            SecondScreenSymbolsChanged?.Invoke(this, EventArgs.Empty);

            UpdateSecondScreenIndicatorStatus();
            UpdateSecondScreenSymbolIndicatorStatus();
            if (GridViewer.Grid.WorkspaceType == "Chat" && GridViewer.CurrentWorkspacePlugIn.Context != null)
            {
                RefreshSecondScreenWithText(GridViewer.CurrentWorkspacePlugIn.Context.Text, GridViewer);
            }
        }

        /// <summary>
        /// The indicator shows On while the display service reports power, and Normal otherwise.
        /// </summary>
        private void UpdateSecondScreenIndicatorStatus()
        {
            GridViewer.SetIndicatorStatus(SecondScreenOnOffCommandDefinition.Instance,
                IsSecondScreenOn() ? IndicatorStatus.On : IndicatorStatus.Normal);
        }

        /// <summary>
        /// The mapping is inverted here: Normal while symbols are shown and On while only captions
        /// are shown.
        /// </summary>
        private void UpdateSecondScreenSymbolIndicatorStatus()
        {
            GridViewer.SetIndicatorStatus(SetSymbolSecondScreenCommandDefinition.Instance,
                ShowSymbolsOnSecondScreen() ? IndicatorStatus.Normal : IndicatorStatus.On);
        }

        /// <summary>
        /// The current state comes from the service's power state. The setter both changes power
        /// and raises SecondScreenStatusChanged, and then the indicator is refreshed.
        /// </summary>
        internal void UpdateSecondScreen(TextBase text, GridViewer gridViewer, ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => IsSecondScreenOn(), v =>
            {
                SetSecondScreenOn(v, text, gridViewer);
            }, action);
            UpdateSecondScreenIndicatorStatus();
        }

        /// <summary>
        /// When v is true, the display is power-cycled with the given text. When v is false, the
        /// ternary yields SecondScreenStatus.Off, so this branch only switches the display off.
        /// </summary>
        private void SetSecondScreenOn(bool v, TextBase text, GridViewer gridViewer)
        {
            if (v)
            {
                _secondaryDisplayService.CyclePowerWithText(true, text, new SpeechLanguageOptions(gridViewer));
            }
            else
            {
                _secondaryDisplayService.PowerOn(v ? SecondScreenStatus.On : SecondScreenStatus.Off);
            }

            SecondScreenStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsSecondScreenOn()
        {
            return _secondaryDisplayService.IsPowered();
        }

        /// <summary>
        /// Symbols show when the setting is ShowSymbol, or when it is FollowSymbolsOnMainScreen and
        /// the active grid set shows symbols. ShowCaptionsOnly always gives false.
        /// </summary>
        public bool ShowSymbolsOnSecondScreen()
        {
            return GridApp.User.Settings.SecondScreenSettings.UseSymbols == SecondScreenUseSymbols.ShowSymbol ||
                   (GridApp.User.Settings.SecondScreenSettings.UseSymbols == SecondScreenUseSymbols.FollowSymbolsOnMainScreen && GridViewer.GridSet.Settings.ShowSymbols);
        }

        /// <summary>
        /// Clears the secondary display when the plug-in is disposed, after base cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            _secondaryDisplayService.Clear(true);
        }

        /// <summary>
        /// There are three outcomes. A pending maintenance notification offers Yes/No, and Yes
        /// installs the prepared updates and shuts the application down. With no connectivity, an
        /// Ok-only message reports that the check cannot run. Otherwise, an Ok-only message shows
        /// the running UI version.
        /// </summary>
        internal void CheckForUpdates()
        {
            var platformSettings = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>();
            var accessiblePopupService = ServiceContainer.GlobalInstance.GetService<IAccessiblePopupService>();
            if (GridApp.User.Notifications[NotificationType.Maintenance] != null)
            {
                var message = "A newer version of Grid is available, would you like to update now?";
                AccessibleMessageBoxResult messageResult = accessiblePopupService.ShowAccessibleMessageBox(message, "Update", null, new LibrarySymbol("[GRID3X]refresh.wmf"), AccessibleMessageBoxButtons.YesNo, AccessibleMessageBoxResult.None);
                if (messageResult == AccessibleMessageBoxResult.Yes)
                {
                    ServiceContainer.GlobalInstance.GetService<IMaintenanceNotifier>().InstallPreparedUpdates();
                    platformSettings.Shutdown();
                }
            }
            else
            {
                if (!ServiceContainer.GlobalInstance.GetService<IConnectivityMonitor>().Connected)
                {
                    var message = "No internet connection detected, unable to check for updates.";
                    accessiblePopupService.ShowAccessibleMessageBox(message, "Update", null, new LibrarySymbol("[GRID3X]refresh.wmf"), AccessibleMessageBoxButtons.Ok, AccessibleMessageBoxResult.None);
                }
                else
                {
                    var message = $"You are currently running {platformSettings.FormattedUiVersion}, no new updates currently available.";
                    accessiblePopupService.ShowAccessibleMessageBox(message, "Update", null, new LibrarySymbol("[GRID3X]refresh.wmf"), AccessibleMessageBoxButtons.Ok, AccessibleMessageBoxResult.None);
                }
            }
        }

        /// <summary>
        /// Symbols turn on for SwitchOn, or for Toggle when they are currently off:
        /// ShowCaptionsOnly, or Follow while the main screen hides them. Every other case turns
        /// them off. Example: Toggle under Follow with main symbols shown gives false, so
        /// ShowCaptionsOnly is written. The result replaces Follow with an explicit choice, which
        /// is saved before listeners are notified and the text is re-sent.
        /// </summary>
        internal void UpdateSecondScreenSymbol(TextBase text, GridViewer gridViewer, ToggleAction action)
        {
            var symbolsOn = action == ToggleAction.SwitchOn || action == ToggleAction.Toggle && GridApp.User.Settings.SecondScreenSettings.UseSymbols == SecondScreenUseSymbols.ShowCaptionsOnly ||
                            (action == ToggleAction.Toggle && GridApp.User.Settings.SecondScreenSettings.UseSymbols == SecondScreenUseSymbols.FollowSymbolsOnMainScreen && !GridViewer.GridSet.Settings.ShowSymbols);

            GridApp.User.Settings.SecondScreenSettings.UseSymbols = symbolsOn ? SecondScreenUseSymbols.ShowSymbol : SecondScreenUseSymbols.ShowCaptionsOnly;
            GridApp.User.Save(false, true);

            UpdateSecondScreenSymbolIndicatorStatus();
            SecondScreenSymbolsChanged?.Invoke(this, EventArgs.Empty);
            RefreshSecondScreenWithText(text, gridViewer);
        }

        /// <summary>
        /// Does nothing without a workspace text context. The same text is passed as both the old
        /// and the new text, and the word index is set to the chat text's length, placing the
        /// position at its end.
        /// </summary>
        private void RefreshSecondScreenWithText(TextBase text, IGridViewer gridViewer)
        {
            if (gridViewer.CurrentWorkspacePlugIn?.Context == null)
            {
                return;
            }
            _secondaryDisplayService.SendText(text, text, MoveInsertionPointUnit.Word, new WordIndexChange(gridViewer.CurrentWorkspacePlugIn.Context.Text.Text.Length), new SpeechLanguageOptions(gridViewer), 50, true);
        }

        /// <summary>
        /// The target user is matched by exact string equality on the folder path; with no match it
        /// returns silently. Choosing the current user only shows a notification.
        /// </summary>
        internal static async Task SwitchUser(string folderPath)
        {
            var nextuser = GridApp.Users.FirstOrDefault(u => u.FolderPath.Equals(folderPath));
            if (nextuser == null)
            {
                return;
            }
            if (GridApp.User.Equals(nextuser))
            {
                Notification.Enqueue(string.Format(StringTranslator.T("{0} is the current user.", "General", null, null), nextuser.Name), new LibrarySymbol("[GRID3X]information.wmf"), Colors.DarkGray);
                return;
            }
            Logger.Instance.Info("Switching user profiles.");
            // Switching users now happens asynchronously so we need to await the task to ensure we don't report a success too early.
            await ServiceContainer.GlobalInstance.GetService<IUserManager>().ChangeUserAsync(nextuser, true);
            Notification.Enqueue(string.Format(StringTranslator.T("Switched to {0}", "General", null, null), nextuser.Name), new LibrarySymbol("[GRID3X]information.wmf"), Colors.DarkGray);
        }
    }
}
