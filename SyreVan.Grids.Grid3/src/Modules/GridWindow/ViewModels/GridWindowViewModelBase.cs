/*
 * Hosts one top-level view at a time in a grid window, switching among none, explorer, editor and
 * viewer as the current grid set changes or callers request it. Each switch runs with interaction
 * disabled: it saves the outgoing viewer's state under its grid set name, disposes the old view,
 * builds the new one through abstract factories supplied by subclasses, and reports telemetry.
 * Close requests go through RequestCloseView, which lets the active view veto and, when the window
 * itself closes, may prompt about pending Dropbox uploads and remote-user data. Subscriptions to
 * GridApp events and navigation callbacks made in the constructor are undone in OnDispose.
 */
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Messaging;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.User;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
    public abstract class GridWindowViewModelBase : ClosableViewModelBase
    {
        #region Fields
        /// <summary>
        /// Saved viewer state per grid set name, restored when a viewer is rebuilt for that set and
        /// cleared whenever the explorer opens.
        /// </summary>
        private readonly Dictionary<string, GridViewerState> _gridViewerStates = new Dictionary<string, GridViewerState>();
        private IWindowContent _activeView;
        private readonly DisablingTokenSource _disablingTokenSource;
        private readonly IRemoteEditingService _remoteEditingService;
        /// <summary>
        /// Resolved on each close check rather than once, so a manager that appears or changes
        /// later is still seen.
        /// </summary>
        private readonly Func<IDropboxManager> _getDropboxManager;
        /// <summary>
        /// Starts true and keeps the last active view's value while no view is set.
        /// </summary>
        private bool _ignoreTaskbarOnMaximize = true;
        #endregion

        #region Properties
        public IWindowContent ActiveView
        {
            get => _activeView;
            protected set
            {
                _activeView = value;
                NotifyOfPropertyChange(nameof(ActiveView));
            }
        }

        [DependsOn(nameof(ActiveView))]
        public bool IgnoreTaskbarOnMaximize
        {
            get
            {
                // With no active view the cached value is returned unchanged; otherwise the view's
                // IsFullScreenWhenMaximised is cached and returned.
                var result = _ignoreTaskbarOnMaximize = _activeView == null ? _ignoreTaskbarOnMaximize : _activeView.IsFullScreenWhenMaximised;
                _ignoreTaskbarOnMaximize = result;
                return result;
            }
        }

        [DependsOn(nameof(ActiveView))]
        public ActiveViewType ActiveViewType => _activeView == null ? ActiveViewType.None : _activeView.ViewType;

        public GridGuideViewModel GridGuide { get; set; }

        #endregion

        #region Construction
        public GridWindowViewModelBase(IRemoteEditingService remoteEditingService = null, Func<IDropboxManager> dropboxManager = null)
        {
            // Either dependency can be injected; when null, the service container and
            // GridApp.DropboxManager are used.
            _remoteEditingService = remoteEditingService ?? ServiceContainer.GlobalInstance.GetService<IRemoteEditingService>();
            _getDropboxManager = dropboxManager ?? (() => GridApp.DropboxManager);
            // Subscribed directly, so OnDispose removes it explicitly.
            GridApp.CurrentGridSetChanged += OnCurrentGridSetChangedAsync;
            RegisterNavigationCallbacks();
            AddDisposableEventHandler<EventHandler<CancelEventArgs>>(
                h => GridApp.ExitRequested += h,
                h => GridApp.ExitRequested -= h,
                OnExitRequested);

            _disablingTokenSource = new DisablingTokenSource();
            // Any change in the token source's enabled state is re-announced as a change of
            // IsEnabled.
            AddDisposableEventHandler<EventHandler<ValueEventArgs<bool>>>(
                h => _disablingTokenSource.IsEnabledChanged += h,
                h => _disablingTokenSource.IsEnabledChanged -= h,
                (sender, args) => NotifyOfPropertyChange(nameof(IsEnabled)));
        }
        #endregion

        #region IsEnabled
        public bool IsEnabled => _disablingTokenSource.IsEnabled;

        /// <summary>
        /// Gets an <see cref="IDisposable"/> instance that when disposed, re-enables all interactivity that was previously disabled.
        /// </summary>
        /// <returns></returns>
        public IDisposable GetDisablingToken()
            => new MultiDisposable(new IDisposable[]
            {
                _disablingTokenSource.GetDisablingToken(),
                InputManager.GetCurrentDisablingToken()
            });

        /// <summary>
        /// The wrapped command runs with a null parameter, and only while IsEnabled is true, so key
        /// presses made during a view switch or another disabled period are dropped.
        /// </summary>
        public InputKeyBinding CreateKeyBinding(System.Windows.Input.ICommand command, InputKey key) =>
            new InputKeyBinding(
                new RelayCommand(
                    () => { if (IsEnabled) command.Execute(null); })
                , key);
        # endregion

        #region Disposal

        public bool IsDisposing { get; private set; }

        #endregion

        /// <summary>
        /// Returns immediately when the requested type is already active. Otherwise the whole
        /// switch, including the awaited viewer build, holds a disabling token, so IsEnabled stays
        /// false until the new view is set.
        /// </summary>
        public async Task SetActiveViewTypeAsync(ActiveViewType value, bool openGridGuide = false)
        {
            if (ActiveViewType == value)
                return;

            using (GetDisablingToken())
            {
                if (_activeView is GridViewerViewModelBase activeView)
                    _gridViewerStates[activeView.GridSet.Name] = activeView.GetGridViewerState();

                // The field still references the disposed view after this call, which the startup
                // test below relies on.
                DisposeActiveView();

                GridViewerViewModelBase gridViewer = null;

                // Reads the current grid set when it runs and restores any state saved under its
                // name. ExplorerRequested is hooked here and unhooked in DisposeActiveView.
                void makeGridViewer()
                {
                    var gridViewerState = _gridViewerStates.ContainsKey(GridApp.CurrentGridSet.Name)
                        ? _gridViewerStates[GridApp.CurrentGridSet.Name]
                        : null;
                    gridViewer = CreateGridViewerViewModel(new GridSetViewModel(GridApp.CurrentGridSet), gv => new PlugInManager(gv, GridApp.PlugInDefinitions, gridViewerState));
                    gridViewer.ExplorerRequested += OnExplorerRequested;
                    // The toggle is sent to the UI thread because this local function may run on a
                    // thread-pool thread.
                    if (openGridGuide && GridFeatures.IsEnabled(FeatureFlags.GridGuide))
                        ServiceContainer.GlobalInstance.GetService<Threading.IDispatcher>().InvokeOnUIThread(
                            () => this.GridGuide.ToggleGridGuideVisibilityCommand.Execute(null));
                }

                if (value == ActiveViewType.Viewer)
                {
                    // Generate Grid Viewer on a background thread (if a grid is currently loaded)
                    if (ActiveView != null && ActiveViewType != ActiveViewType.None)
                    {
                        await Task.Run(() => makeGridViewer());
                    }
                    else
                    {
                        // Async overhead not needed for startup - loads synchronously (i.e. before splash screen disappears):
                        makeGridViewer();
                    }
                }

                var telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
                switch (value)
                {
                    case ActiveViewType.None:
                        ActiveView = null;
                        break;
                    case ActiveViewType.Explorer:
                        // Opening the explorer drops every saved viewer state and the navigation
                        // history, so grid sets opened afterwards start fresh.
                        _gridViewerStates.Clear();
                        GridApp.Navigation.ClearHistory();
                        ActiveView = CreateGridExplorerViewModel();
                        break;
                    case ActiveViewType.Editor:
                        ActiveView = CreateGridEditorViewModel(new GridSetViewModel(
                                    GridApp.CurrentGridSet,
                                    GridEditorViewModelBase.CreateEditableGridViewModel,
                                    true
                                )
                            );
                        telemetryService.OnEditModeEntered();
                        break;
                    case ActiveViewType.Viewer:
                        ActiveView = gridViewer;
                        // Reports impressions for the symbol libraries that the newly shown grid
                        // uses.
                        var activeLibraryKeys = gridViewer.Grid.Model.GetActiveLibraryKeys();
                        telemetryService.AggregateSymbolLibraryImpressions(activeLibraryKeys);
                        break;
                }

                // Rest states are reset only on entering the explorer or the editor.
                if (value == ActiveViewType.Explorer || value == ActiveViewType.Editor)
                    GridApp.RestStates.ResetRestStates();
            }
        }

        /// <summary>
        /// Stops speech and unhooks the viewer event before disposing, but leaves the field set;
        /// callers assign ActiveView afterwards.
        /// </summary>
        private void DisposeActiveView()
        {
            if (_activeView != null)
            {
                #region Stop speaking
                try
                {
                    ServiceContainer.GlobalInstance.GetService<Framework.Speech.ISpeechService>().StopSpeaking();
                }
                catch (Exception ex)
                {
                    // A speech failure is logged as a warning and does not prevent disposal.
                    Logger.Instance.WarnFormat("Call to StopSpeaking() failed: {0}", ex);
                }
                #endregion

                if (_activeView is GridViewerViewModelBase gridViewer)
                    gridViewer.ExplorerRequested -= OnExplorerRequested;
                _activeView.Dispose();
            }
        }

        protected abstract GridViewerViewModelBase CreateGridViewerViewModel(GridSetViewModel gridSetViewModel, Func<GridViewer.GridViewer, IPlugInManager> createPlugInManager);
        protected abstract GridExplorerViewModelBase CreateGridExplorerViewModel();
        protected abstract GridEditorViewModelBase CreateGridEditorViewModel(GridSetViewModel gridSetViewModel);

        private async Task OnCurrentGridSetChangedAsync(object sender, CurrentGridSetChangedEventArgs e)
        {
            // A null current grid set leads to the explorer; any other leads to the viewer,
            // passing on the event's grid-guide request.
            await SetActiveViewTypeAsync(GridApp.CurrentGridSet == null ? ActiveViewType.Explorer : ActiveViewType.Viewer, e.OpenGridGuide);
        }

        internal async Task OnViewLoadedAsync()
        {
            // Acts only when no view has been chosen yet, so it is a no-op once a view is showing.
            if (ActiveViewType == ActiveViewType.None)
                await SetActiveViewTypeAsync(GridApp.CurrentGridSet == null ? ActiveViewType.Explorer : ActiveViewType.Viewer);
        }

        private void OnExplorerRequested(object sender, EventArgs e) => GridApp.SetCurrentGridSetAsync().Wait();

        /// <summary>
        /// Ignored for a null set or when the active view refuses to close. Switching to None first
        /// leaves ActiveViewType at None, so the closing OnViewLoadedAsync call picks the viewer or
        /// explorer for the new set.
        /// </summary>
        protected async Task ChangeGridSet(GridSetItem gridSet)
        {
            if (gridSet != null && RequestCloseView(ViewClosingReason.ViewChanging))
            {
                await SetActiveViewTypeAsync(ActiveViewType.None);
                await GridSetItemViewModel.SetCurrentGridSetAsync(gridSet);
                await OnViewLoadedAsync();
            }
        }

        /// <summary>
        /// Delegated to the active view when it implements IGridWindowContent; otherwise an empty
        /// batch is returned.
        /// </summary>
        private CommandBatchModification OnGridChangeRequested(string gridName, CommandExecutionContext context)
        {
            if (ActiveView is IGridWindowContent view)
                return view.ChangeGrid(gridName, context);
            return new CommandBatchModification();
        }

        /// <summary>
        /// Registered in the constructor and reset to null callbacks in OnDispose.
        /// </summary>
        internal void RegisterNavigationCallbacks() => GridApp.Navigation.SetNavigationCallbacks(OnGridChangeRequested, this.ChangeGridSet);

        /// <summary>
        /// Holds the active view's input-disabling token for the duration of the action; with no
        /// view or input manager, the action simply runs.
        /// </summary>
        internal void DoWithDisabledInput(Action action)
        {
            if (ActiveView?.InputManager != null)
            {
                using (ActiveView.InputManager.GetDisablingToken(true, null))
                    action.Invoke();
            }
            else
            {
                action.Invoke();
            }
        }

        internal async Task DoWithDisabledInput(Func<Task> action)
        {
            if (ActiveView?.InputManager != null)
            {
                using (ActiveView.InputManager.GetDisablingToken(true, null))
                    await action();
            }
            else
            {
                await action();
            }
        }

        /// <summary>
        /// Cancels application exit when this window refuses to close.
        /// </summary>
        private void OnExitRequested(object sender, CancelEventArgs args) => args.Cancel = !RequestCloseView(ViewClosingReason.AppExiting);

        private class MultiDisposable : DisposableBase
        {
            public MultiDisposable(IEnumerable<IDisposable> disposables)
            {
                // Null entries are skipped, so a missing token from either source is tolerated.
                foreach (var d in disposables.Where(d => d != null))
                    AddDisposable(d);
            }
        }

        public bool SuspendClosePrompts { get; set; }

        /// <summary>
        /// A computer-control close is approved at once and leaves DisposeOnClose false; every
        /// other reason sets it true. App exit and SuspendClosePrompts approve without asking
        /// anyone. A view change stops after the active view's veto, while closing the window can
        /// also bring up the Dropbox and remote-user prompts.
        /// </summary>
        internal bool RequestCloseView(ViewClosingReason reason)
        {
            if (reason == ViewClosingReason.ComputerControlClosing)
            {
                DisposeOnClose = false;
                return true;
            }

            DisposeOnClose = true;

            #region Checks that apply to all close conditions:
            if (GridApp.IsExiting || SuspendClosePrompts)
                return true;

            // 1. Let the active view decide whether it's ok to close:
            if (ActiveView != null && !ActiveView.RequestCloseView(reason))
                return false;
            #endregion

            #region Checks that only apply to closing the GridWindow:
            if (reason != ViewClosingReason.ViewChanging)
            {
                // The prompt appears only while uploads are pending on a connected manager. Cancel
                // aborts the close; the OK button lets it continue.
                if (IsSyncingOutboundDropboxChanges() && PlatformMessageBoxResult.Cancel == DropboxChangesSyncingMessageBoxAsync(reason).Result)
                {
                    return false;
                }

                // 2. Allow local editee to delete their copy of the edit library:
                if (GridApp.User.IsRemoteUser)
                {
                    // Cancel aborts the close, Yes deletes the local edit content on a thread-pool
                    // thread and waits for it, and any other answer closes without deleting.
                    var userDataDeleteResult = _remoteEditingService.ShowDataDeleteMessageBoxAsync(GridApp.User.Name).Result;
                    if (userDataDeleteResult == PlatformMessageBoxResult.Cancel)
                        return false;
                    if (userDataDeleteResult == PlatformMessageBoxResult.Yes)
                        Task.Run(() => _remoteEditingService.DeleteLocalEditeeContentAsync(GridApp.User, reason)).Wait();
                }
            }
            #endregion

            return true;
        }

        [ExposedForTesting(Description = "Bypass MessageBox call hidden under layers of our own wrapping code. Way too much work to refactor.")]
        protected virtual Task<PlatformMessageBoxResult> DropboxChangesSyncingMessageBoxAsync(ViewClosingReason reason)
        {
            var messageBoxText = StringTranslator.T("Some grid sets have not yet been uploaded for remote editing.") + Environment.NewLine
                    + Environment.NewLine + StringTranslator.T("Are you sure you wish to stop uploading these changes?");
            var caption = StringTranslator.T("Remote Editing");

            // The OK button reads "Exit" when the app is exiting and "Continue" otherwise; Cancel
            // is also the default result.
            string buttonLabel(PlatformMessageBoxResult button) => button == PlatformMessageBoxResult.Cancel
                ? StringTranslator.T("_Cancel")
                : reason == ViewClosingReason.AppExiting ? StringTranslator.T("E_xit") : StringTranslator.T("Continue");

            return MessageBoxUtility.ShowAsync(messageBoxText, caption, PlatformMessageBoxButton.OKCancel,
                PlatformMessageBoxResult.Cancel, buttonLabel);
        }

        private bool IsSyncingOutboundDropboxChanges()
        {
            IDropboxManager dropboxManager = _getDropboxManager();
            // False when no manager exists or it is still waiting for a connection, even if
            // changes are pending.
            return dropboxManager != null && !dropboxManager.IsWaitingForConnection && dropboxManager.HasPendingOutboundChanges;
        }

        /// <summary>
        /// The grid-set handler is removed first, so the final SetCurrentGridSetAsync call cannot
        /// route back into this disposing instance. IsDisposing is set before the active view is
        /// disposed and cleared.
        /// </summary>
        protected override void OnDispose()
        {
            GridApp.CurrentGridSetChanged -= OnCurrentGridSetChangedAsync;

            // PREVENT BACKWARD NAVIGATION (as this is no longer valid):
            GridApp.Navigation?.SetNavigationCallbacks(null, null);

            IsDisposing = true;
            DisposeActiveView();
            ActiveView = null;
            GridApp.SetCurrentGridSetAsync().Wait();
            base.OnDispose();
        }
    }
}
