/*
 * Holds the state behind one open grid. The constructor loads the current valid grid, subscribes
 * to Dropbox remote-file events, grid set change events and edit-mode requests, and builds the
 * menu around a shared gaze-point renderer. Each subscription and disposable is registered with
 * the base class so that Dispose undoes it. Matching file events raise a newer-version or deleted
 * notification. Derived classes call CreateInputManager to build the input manager that the menu
 * reads lazily and that is disposed with this view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.Messages.MessageWindow;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Diagnostics;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Input.Interactors.Cursors;
using SyreVan.Input.Scanning.Output;
using SyreVan.Logging;
using SyreVan.Messaging.Implementation;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;
namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
    /// <summary>
    /// Core view model for a single open grid shared by <see cref="GridWindow.GridWindow"/> and <see cref="GridPanelWindow"/>
    /// </summary>
    public abstract class GridViewerViewModelBase: GridViewer, IHasMenu
    {
        /// <summary>
        /// Is this grid being remotely edited?
        /// </summary>
        public bool IsRemoteEditing => GridApp.User.IsRemoteUser;

        /// <summary>
        /// Core input bindings
        /// </summary>
        public override IEnumerable<InputKeyBinding> InputBindings
        {
            // The getter is an iterator, so bindings are produced each time the sequence is
            // enumerated rather than once at construction.
            get
            {
                yield return new InputKeyBinding(Menu.SettingsRibbonGroup.OpenHelpCommand, InputKey.Help);
                yield return new InputKeyBinding(Menu.SettingsRibbonGroup.OpenUserSettingsCommand, InputKey.OpenSettings);
                yield return new InputKeyBinding(Menu.EditGridCommand, InputKey.ToggleEditing);
                yield return new InputKeyBinding(Menu.ToggleMenuBarCommand, InputKey.ToggleMenuBar);
                yield return new InputKeyBinding(Menu.ShowFindWordWindowCommand, InputKey.FindWord);
                yield return new InputKeyBinding(Menu.JumpBackCommand, InputKey.JumpBack);
                yield return new InputKeyBinding(Menu.JumpHomeCommand, InputKey.JumpHome);
                yield return new InputKeyBinding(Menu.SettingsRibbonGroup.GridExplorerCommand, InputKey.GridExplorer);

                // The feature flag is read on every enumeration, so the grid-guide key binding
                // follows the flag's state at that moment.
                if (GridFeatures.IsEnabled(FeatureFlags.GridGuide))
                {
                    yield return new InputKeyBinding(Menu.ToggleGridGuideVisibilityCommand, InputKey.ToggleGridGuide);
                }
            }
        }

        /// <summary>
        /// Used to render gaze points from eye input devices
        /// </summary>
        public ScreenPointRenderer ScreenPointRenderer { get; }

        /// <summary>
        /// Configures the main menu structure
        /// </summary>
        public GridViewerMenuViewModel Menu { get; }

        /// <summary>
        /// Explicit interface implementation that exposes the typed menu as the base MenuViewModel
        /// to IHasMenu consumers.
        /// </summary>
        MenuViewModel IHasMenu.Menu => Menu;

        /// <summary>
        /// Creates a new instance of the <see cref="GridViewerViewModelBase"/>
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="gridSetViewModel">The grid set</param>
        /// <param name="createPlugInManager">Creates a plug-in manager that orchestrates interactions between this grid viewer and <see cref="IPlugIn"/>s</param>
        protected GridViewerViewModelBase(GridWindowViewModelBase parent, GridSetViewModel gridSetViewModel,
            Func<GridViewer, IPlugInManager> createPlugInManager) : base(gridSetViewModel,
                createPlugInManager, GridApp.IndicatorStatus)
        {
            // Handlers and disposables registered before a failure are released by Dispose in the
            // catch block, and the bare throw rethrows the original exception with its stack
            // trace.
            try
            {
                ChangeGrid(GridApp.Navigation.GetValidCurrentGrid());

                //watch for grid set changes
                AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => GridApp.DropboxManager.RemoteFileEvent += x,
                    x => GridApp.DropboxManager.RemoteFileEvent -= x, OnRemoteFileEvent);

                //watch for grid set changes
                AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => GridApp.UserGridSets.GridSetChangedEvent += x,
                    x => GridApp.UserGridSets.GridSetChangedEvent -= x, OnGridSetChangedEvent);

                AddDisposableEventHandler(h => EditModeRequested += h, h => EditModeRequested -= h,
                    HandleEditModeRequested);

                // Created before the menu because the menu constructor takes this renderer.
                ScreenPointRenderer = new ScreenPointRenderer();

                // The input manager is passed as a lambda because it is assigned later by
                // CreateInputManager, so the menu reads the current value each time it needs it.
                Menu = AddDisposable(new GridViewerMenuViewModel(parent, this, ScreenPointRenderer,
                    () => InputManager));

                AddDisposableEventHandler(h => Menu.OnSettingsChanged += h, h => Menu.OnSettingsChanged -= h,
                    OnSettingsChanged);

                // The menu bar is shown only when the setting equals Yes; any other value hides
                // it.
                IsMenuBarVisible = GridApp.ComputerSettings.GeneralSettings.ShowViewerTitleBar ==
                                   SyreVan.Grids.Storage.Grid3.ComputerSettings.ShowViewerTitleBarType.Yes;

                //dispose
                AddDisposeAction(() => InputManager?.Dispose());

                // Cancels any find-word navigation still running; the null-conditional makes this
                // a no-op when no token source exists.
                AddDisposeAction(() => FindWordCellNavigator.Instance.CancellationTokenSource?.Cancel());
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Called when a grid set changed event is triggered
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        void OnGridSetChangedEvent(object sender, FileEventArgs e)
        {
            // The file-name part of e.Name is compared case-insensitively with the grid set name.
            // The flag is set after the first matching event whatever its sync state, so later
            // change events for this grid set are ignored. For example, a Deleted event shows the
            // deleted message once, and a later RemoteUpdated event shows nothing.
            if (!GridSet.IsConflictingCopy &&
                string.Equals(Path.GetFileName(e.Name), GridSet.Name, StringComparison.OrdinalIgnoreCase))
            {
                NewerVersionNotification(e.SyncState, FileSyncState.RemoteUpdated);
                GridSet.IsConflictingCopy = true;
                Logger.Instance.Info("IsConflictingCopy flag set for " + GridSet.Name);
            }
        }

        /// <summary>
        /// Called when a remote file changed event is triggered
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        void OnRemoteFileEvent(object sender, FileEventArgs e)
        {
            // Unlike grid set changes, this sets no flag, so every matching remote event can raise
            // a notification again. Here the newer-version state passed is Updated rather than
            // RemoteUpdated.
            if (string.Equals(Path.GetFileName(e.Name), GridSet.Name, StringComparison.OrdinalIgnoreCase))
            {
                NewerVersionNotification(e.SyncState, FileSyncState.Updated);
            }
        }

        /// <summary>
        /// Picks the message by comparing the sync state. A state equal to newerVersionState gives
        /// the newer-version message, and Deleted gives the deleted message. Any other state shows
        /// nothing; for example, RemoteUpdated passed from the remote-file handler, which expects
        /// Updated, is silent.
        /// </summary>
        static void NewerVersionNotification(FileSyncState syncState, FileSyncState newerVersionState)
        {
            // Without a current grid set there is nothing to warn about, so no notification is
            // queued.
            if (GridApp.CurrentGridSet == null)
            {
                return;
            }

            if (syncState == newerVersionState)
            {
                PlugIns.Framework.Services.Notification.Enqueue(StringTranslator.T("A newer version of this grid set is available in Grid Explorer.", "Grid Viewer"), new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray, null, null);
            }
            else if (syncState == FileSyncState.Deleted)
            {
                PlugIns.Framework.Services.Notification.Enqueue(StringTranslator.T("This grid set has been deleted on another computer.", "Grid Viewer"), new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray, null, null);
            }
        }

        void HandleEditModeRequested(object sender, EventArgs e)
        {
            // The event may be raised off the UI thread, so the edit command is dispatched onto
            // the UI thread before it runs.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                Menu.EditGridCommand.Execute(null);
            });
        }

        /// <summary>
        /// Creates a new input manager
        /// </summary>
        /// <param name="pauseBeforeDwell">Should the dwell cursor pause after jumping between grids?</param>
        protected void CreateInputManager(Func<InputProfile> createInputProfile, bool startPowerSavingTimers, bool pauseBeforeDwell = false)
        {
            // The input profile is passed as a factory and built with this computer's access
            // device settings; the result replaces the InputManager property read by the menu and
            // disposed on Dispose.
            InputManager =
                InputManager.CreateInputManager(this, GridApp.ComputerSettings.AccessDevicesSettings,
                    createInputProfile, startPowerSavingTimers);

            if (pauseBeforeDwell)
            {
                // Applies only when the caller asks for it, so the dwell cursor pauses after the
                // jump between grids instead of dwelling at once.
                GridViewer.PauseBeforeDwellAfterJump();
            }
        }
    }
