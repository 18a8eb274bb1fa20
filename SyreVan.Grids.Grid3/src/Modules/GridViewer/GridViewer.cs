/*
 * Hosts a grid set in run mode. It tracks the current grid and the workspace plug-in that grid
 * needs, and turns cell activations into command batches queued on a CommandManager. The
 * constructor builds the temporary access settings, then the plug-in manager from a factory that
 * receives this viewer, then the command manager, which takes each plug-in's command handler.
 * Indicator reads and writes (menu, fast typing, recording, bookmark, shift) all go to the
 * injected indicator owner. Input targets come from the current grid's cells, and TargetsAvailable
 * is raised on grid changes and rest-state changes. Several input and desktop members only return
 * defaults here, and subclasses can override them.
 */
using SyreVan.Animation;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Extensions;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Updating;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.Controls;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Modes;
using SyreVan.Grids.Input.Processors.GroupScanning;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Input.Timing;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Languages;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.ComputerSession;
using SyreVan.Grids.Storage.PlugIns.Interactions;
using SyreVan.Grids.Storage.PlugIns.Interactions.Data;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Storage.Serialisation;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.WordLab;
using SyreVan.Grids.Storage.Translation;
using SyreVan.Services;
using SyreVan.Translation;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using System.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer
{
  public class GridViewer : ViewModelBase, IGridViewer, ITargetProvider, IScreenBounds, IGridWindowContent, IWindowContent, IDisposable, IInputSystemOwner
  {
    /// <summary>
    /// Session overrides of user access settings: the getters below prefer a non-null Value and
    /// otherwise fall back to the stored user settings through ??.
    /// </summary>
    protected readonly TemporarySetting<bool> _temporaryFastTypingAccessSetting;
    protected readonly TemporarySetting<ComputerControlAccess> _temporyPointerComputerControlAccessSetting;
    protected readonly TemporarySetting<ComputerControlAccess> _temporyEyeGazeComputerControlAccessSetting;
    protected readonly ICommandRepeater _commandRepeater;
    /// <summary>
    /// Receives every indicator read and write made by this viewer.
    /// </summary>
    protected readonly IIndicatorStatusOwner _indicatorStatusOwner;
    private bool _isMenuBarVisible;
    private bool _isRecordingAllowed;
    /// <summary>
    /// Backing field for CurrentWorkspacePlugIn; while set, its TextChanged event is subscribed.
    /// </summary>
    private WorkspacePlugIn _currentWorkspace;
    /// <summary>
    /// Lazily filled cache for PlatformFeatureService.
    /// </summary>
    private IPlatformFeatureService _platformFeatureService;
    public event EventHandler<GridChangedEventArgs> GridChanged;
    public event EventHandler<ValueEventArgs<MousePointerDisplaySettings>> RequestDisplayMousePointer;
    public event EventHandler RequestDisplayMouseDwell;
    public event EventHandler ExplorerRequested;
    public event EventHandler EditModeRequested;
    public event EventHandler<AccessTypeEventArgs> TargetsAvailable;
    public CommandManager CommandManager { get; }

    public CancelScanViewModel CancelScanViewModel { get; }

    public IPlugInManager PlugInManager { get; }

    public InputManager InputManager { get; protected set; }

    /// <summary>
    /// Touch corners open the menu unless the viewer title bar is set to Never.
    /// </summary>
    public bool IsTouchCornersToShowMenuEnabled => GridApp.ComputerSettings.GeneralSettings.ShowViewerTitleBar != ShowViewerTitleBarType.Never;

    public ActiveViewType ViewType => ActiveViewType.Viewer;

    public bool IsFullScreenWhenMaximised => true;

    /// <summary>
    /// Marked as depending on Grid so the title refreshes on grid changes; a null Grid leaves the
    /// last part empty.
    /// </summary>
    [DependsOn("Grid")]
    public string WindowTitle => $"{PlatformUtility.AppName} - {GridSet.DisplayName} - {Grid?.Name}";

    public bool IsMenuBarVisible
    {
      get { return _isMenuBarVisible; }
      set
      {
        // The guard stops repeated indicator updates and notifications when the value is set to
        // what it already holds.
        if (_isMenuBarVisible != value)
        {
          _isMenuBarVisible = value;
          // The indicator is updated before the hook runs and before the property notification
          // goes out.
          SetIndicatorStatus(ToggleMenuCommandDefinition.Instance, value ? IndicatorStatus.On : IndicatorStatus.Off);
          IsMenuBarVisibleChanged();
          NotifyOfPropertyChange(nameof(IsMenuBarVisible));
        }
      }
    }

    /// <summary>
    /// Called after the field and indicator change but before the property notification.
    /// </summary>
    protected virtual void IsMenuBarVisibleChanged()
    {
    }

    protected virtual void OnSettingsChanged(object sender, EventArgs e)
    {

    }

    public virtual void RefreshInputSystem(object sender = null, bool pauseBeforeDwells = false)
    {

    }

    public virtual IEnumerable<InputKeyBinding> InputBindings => Enumerable.Empty<InputKeyBinding>();

    /// <summary>
    /// Only the eye gaze and pointer computer-control settings are stored; any other setting stores
    /// nothing, but the input system is still refreshed.
    /// </summary>
    public void SetTemporaryComputerControlAccess(ComputerControlAccess? computerControlAccess, TemporarySetting setting)
    {
      if (setting == TemporarySetting.EyeGazeComputerControlAccess)
      {
        _temporyEyeGazeComputerControlAccessSetting.SetValue(computerControlAccess);
      }
      else if (setting == TemporarySetting.PointerComputerControlAccess)
      {
        _temporyPointerComputerControlAccessSetting.SetValue(computerControlAccess);
      }
      RefreshInputSystem(this);
    }

    /// <summary>
    /// Returns the session override if present, else the ComputerControlAccess of the user's single
    /// access method of that kind. SingleOrDefault gives null when none is configured and throws
    /// when more than one is. Returns null for any other setting.
    /// </summary>
    public ComputerControlAccess? GetComputerControlAccess(TemporarySetting setting)
    {
      var accessMethods = GridApp.User.Settings.AccessSettings.AccessMethods;

      if (setting == TemporarySetting.EyeGazeComputerControlAccess)
      {
        return _temporyEyeGazeComputerControlAccessSetting.Value ?? accessMethods.OfType<EyeGazeAccessMethod>().SingleOrDefault()?.ComputerControlAccess;
      }
      if (setting == TemporarySetting.PointerComputerControlAccess)
      {
        return _temporyPointerComputerControlAccessSetting.Value ?? accessMethods.OfType<PointerAccessMethod>().SingleOrDefault()?.ComputerControlAccess;
      }
      return null;
    }

    /// <summary>
    /// The setter has no equality check, so assigning the current value still refreshes the input
    /// system and the indicator.
    /// </summary>
    public bool IsFastTypingEnabled
    {
      get => _temporaryFastTypingAccessSetting.Value ?? GridApp.User.Settings.AccessSettings.IsFastTypingEnabled;
      set
      {
        _temporaryFastTypingAccessSetting.SetValue(value);
        RefreshInputSystem(this);
        UpdateFastTypingIndicators();
      }
    }

    protected void UpdateFastTypingIndicators()
    {
      SetIndicatorStatus(FastTypingCommandDefinition.Instance, IsFastTypingEnabled ? IndicatorStatus.On : IndicatorStatus.Off);
    }

    /// <summary>
    /// Turning recording off also stops word learning and turns on private browsing in the web
    /// browser plug-in, if that plug-in is loaded.
    /// </summary>
    public bool IsRecordingAllowed
    {
      get => _isRecordingAllowed;
      set
      {
        if (_isRecordingAllowed != value)
        {
          _isRecordingAllowed = value;
          // Words are learned only when recording is allowed and the user's dictionary setting
          // allows it; for example, allowed but dictionary learning off gives false.
          GridSet.TextProcessor.TextProcessorOptions.LearnWords = value && GridApp.User.Settings.DictionarySettings.LearnWords;
          var webBrowserPlugIn = PlugInManager.GetPlugIn<WebBrowserPlugIn>();
          if (webBrowserPlugIn != null)
          {
            webBrowserPlugIn.IsPrivateBrowsingEnabled = !value;
          }
          // The indicator is inverted: it shows On when recording is not allowed.
          SetIndicatorStatus(DataRecordingCommandDefinition.Instance, value ? IndicatorStatus.Off : IndicatorStatus.On);
        }
      }
    }

    public virtual Common.Point CrosshairPoint => new Common.Point();

    public virtual double CurrentMouseGlideAngle => 0;

    /// <summary>
    /// Only raises the request; with no subscriber, nothing is displayed.
    /// </summary>
    public void DisplayMousePointer(MousePointerDisplaySettings settings)
    {
      RequestDisplayMousePointer?.Invoke(this, new ValueEventArgs<MousePointerDisplaySettings>(settings));
    }

    public void DisplayMouseDwell()
    {
      RequestDisplayMouseDwell?.Invoke(this, EventArgs.Empty);
    }

    public virtual bool HasCreatedDesktopTarget { get; }

    public virtual bool HasCreatedDesktopDwellDisplayer { get; }

    public virtual IDesktopTarget DesktopTarget => null;

    public virtual IDesktopDwellDisplayer DesktopDwellDisplayer => null;

    public virtual bool HasPendingComputerControlAction(AccessDeviceType deviceType) => false;

    public virtual void ActivateComputerControlAction(Common.Int32Point point, AccessDeviceType deviceType, Action onCompleted)
    {

    }

    public ViewModels.GridSetViewModel GridSet { get; }

    public HashSet<IntPtr> WindowHandles { get; }

    public ViewModels.GridViewModel Grid { get; private set; }

    /// <summary>
    /// Looks the grid up by name in run mode; an unknown name returns an empty batch and leaves the
    /// current grid unchanged.
    /// </summary>
    public CommandBatchModification ChangeGrid(string gridName, CommandExecutionContext context = null)
    {
      var grid = GridSet.Grids.GetGrid(gridName, AccessMode.Run);
      return grid == null ? new CommandBatchModification() : ChangeGrid(grid, context);
    }

    public CommandBatchModification ChangeGrid(ViewModels.GridViewModel grid, CommandExecutionContext context = null)
    {
      // Switching to the grid already shown does nothing: no dwell pause, no events, empty batch.
      if (Grid == grid)
        return new CommandBatchModification();

      // The dwell pause starts before the new grid's targets are announced.
      PauseBeforeDwellAfterJump(context);

      // Grid is assigned first because the workspace lookup and the event args read it.
      Grid = grid;
      CurrentWorkspacePlugIn = PlugInManager.GetPlugInForWorkspace(Grid.WorkspaceType);
      Grid.AutoContentPaginators.OnGridChanged();
      var args = new GridChangedEventArgs(Grid, context);
      GridChanged?.Invoke(this, args);
      RaiseTargetsAvailable();
      NotifyOfPropertyChange(nameof(Grid));
      // Returns the batch modification held by the args after the GridChanged handlers have run.
      return args.CommandBatchModification;
    }

    [DependsOn("Grid")]
    public bool IsComputerControl => Grid != null && Grid.IsComputerControl;

    /// <summary>
    /// True when there is no grid, or every cell is a normal cell with hidden content; All is true
    /// on an empty cell list, so a grid with no cells also shows the message.
    /// </summary>
    public bool ShowEmptyGridMessage => Grid == null || Grid.Cells.All(c => c.Content.CellType == CellType.Normal && !c.IsContentVisible);

    public string EmptyGridMessage1 => "This grid has nothing in it.".T("Grid Editor Prompts");

    public string EmptyGridMessage2 => "Why not edit it and create some cells?".T("Grid Editor Prompts");

    void OnCurrentWorkspaceTextChanged(object sender, EventArgs e)
    {
      // A sender that is not a workspace plug-in, or is null, counts as prediction enabled.
      if ((sender as WorkspacePlugIn)?.PredictionEnabled ?? true)
      {
        var plugIn = PlugInManager.GetPlugIn<PlugIns.Prediction.PredictionPlugIn>();
        plugIn?.OnCurrentWorkspaceTextChanged();
      }
    }

    public WorkspacePlugIn CurrentWorkspacePlugIn
    {
      get { return _currentWorkspace; }
      // Moves the TextChanged subscription from the old plug-in to the new one. Activated runs
      // only when the value actually changes to a non-null plug-in.
      private set
      {
        if (value == _currentWorkspace)
          return;

        if (_currentWorkspace != null)
          _currentWorkspace.TextChanged -= OnCurrentWorkspaceTextChanged;

        if ((_currentWorkspace = value) != null)
        {
          _currentWorkspace.TextChanged += OnCurrentWorkspaceTextChanged;
          _currentWorkspace.Activated();
        }
      }
    }

    public GridViewer(ViewModels.GridSetViewModel gridSetViewModel, Func<GridViewer, IPlugInManager> createPlugInManager, IIndicatorStatusOwner indicatorStatusOwner)
    {
      // Any failure disposes whatever was already built and then rethrows.
      try
      {
        _indicatorStatusOwner = indicatorStatusOwner;
        _temporyPointerComputerControlAccessSetting = AddDisposable(new TemporarySetting<ComputerControlAccess>(GridApp.TemporarySettings, TemporarySetting.PointerComputerControlAccess));
        _temporyEyeGazeComputerControlAccessSetting = AddDisposable(new TemporarySetting<ComputerControlAccess>(GridApp.TemporarySettings, TemporarySetting.EyeGazeComputerControlAccess));
        _temporaryFastTypingAccessSetting = AddDisposable(new TemporarySetting<bool>(GridApp.TemporarySettings, TemporarySetting.FastTyping));

        GridSet = AddDisposable(gridSetViewModel);
        // The grid set gets its back-reference before the plug-in manager is created.
        GridSet.GridViewer = this;

        CancelScanViewModel = new CancelScanViewModel();
        WindowHandles = new HashSet<IntPtr>();
        PlugInManager = AddDisposable(createPlugInManager(this));

        // Every plug-in is told that all are loaded before the command manager exists.
        foreach (var p in PlugInManager.PlugIns)
        {
          p.AllPlugInsLoaded(PlugInManager);
        }

        // The lambda reads CurrentWorkspacePlugIn at call time, so commands follow later grid and
        // workspace changes.
        CommandManager = AddDisposable(new CommandManager(() => CurrentWorkspacePlugIn));
        _commandRepeater = new CommandRepeater(CommandManager, this);

        foreach (var p in PlugInManager.PlugIns)
        {
          CommandManager.RegisterCommandHandler(p.Definition.CommandHandler);
        }

        // The field starts false, so this assignment passes the setter's guard and applies word
        // learning, private browsing and the indicator. It needs GridSet and PlugInManager to be
        // set already.
        IsRecordingAllowed = true;

        // mark the current gridset read-only when it changes remotely
        AddDisposableEventHandler<EventHandler<FileEventArgs>>(
          handler => GridApp.DropboxManager.RemoteFileEvent += handler,
          handler => GridApp.DropboxManager.RemoteFileEvent -= handler,
          OnRemoteGridSetChanged);

        // The bool overload maps true to On and false to Off for the bookmark indicator.
        AddDisposableEventHandler<EventHandler<bool>>(
          x => GridApp.Navigation.BookMarkChanged += x,
          x => GridApp.Navigation.BookMarkChanged -= x,
          (s, isBookmarked) => SetIndicatorStatus(BookmarkToggleCommandDefinition.Instance, isBookmarked));

        AddDisposableEventHandler<EventHandler<bool>>(
          x => GridApp.Navigation.IsSelfClosingChanged += x,
          x => GridApp.Navigation.IsSelfClosingChanged -= x,
          (s, isSelfClosing) => SetIndicatorStatus(ToggleSelfClosingCommandDefinition.Instance, isSelfClosing));

        // A rest-state change passes its args on so listeners know which access type changed.
        AddDisposableEventHandler<EventHandler<AccessTypeEventArgs>>(
          x => GridApp.RestStates.RestStateChanged += x,
          x => GridApp.RestStates.RestStateChanged -= x,
          (s, args) => RaiseTargetsAvailable(args));
      }
      catch
      {
        Dispose();
        throw;
      }
    }

    private void OnRemoteGridSetChanged(object sender, FileEventArgs e)
    {
      // Only Synced and RemoteChange events mark the set read-only.
      if (e.SyncState == FileSyncState.Synced || e.SyncState == FileSyncState.RemoteChange)
      {
        // Compares only the file name, ignoring case; for example, a Name of "sets/Home" matches a
        // grid set named "home".
        if (string.Equals(Path.GetFileName(e.Name), GridSet.Name, StringComparison.OrdinalIgnoreCase))
        {
          GridSet.StorageGridSet.IsReadOnly = true;
        }
      }
    }

    public void ActivateCommands(IEnumerable<Command> commands, ITarget trigger = null, Action activatedCallback = null, UserAccessMethod accessMethod = null)
    {
      var list = commands.ToList();

      // Activations from a cell that is not in the current grid, such as one left over after a
      // grid change, are dropped.
      if (trigger is CellViewModel cell)
      {
        var grid = Grid;
        if (grid == null || !grid.Cells.Contains(cell))
          return;
      }

      // insert and add disable/enable cell commands
      if (list.Any(i => i.CommandDefinition == SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.ActivationOrderCommandDefinition.Instance))
      {
        list.Insert(0, new Command(DisableCellDuringCommandBatchCommandDefinition.Instance));
        list.Add(new Command(EnableCellAfterCommandBatchCommandDefinition.Instance));
      }

      // move "single activations" to the end of the command batch
      if (list.Any(i => i.CommandDefinition == SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.SingleActivationCommandDefinition.Instance))
      {
        var newList = list.Where(i => i.CommandDefinition == SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.SingleActivationCommandDefinition.Instance).ToList();
        list.RemoveAll(i => i.CommandDefinition == SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions.SingleActivationCommandDefinition.Instance);
        list.AddRange(newList);
      }

      // save the gridset after the command batch
      list.Add(new Command(SaveGridsetCommandDefinition.Instance));
      CommandManager.EnqueueCommands(list, this, trigger, activatedCallback, accessMethod);
    }

    /// <summary>
    /// Only plug-ins whose SaveState returns non-null are included in the state.
    /// </summary>
    public GridViewerState GetGridViewerState()
    {
      var state = new GridViewerState()
      {
        PlugInStates = PlugInManager.PlugIns.Select(p => new PlugInStateContainer(p.Definition.ID, p.SaveState())).Where(p => p.GridViewerPlugInState != null).ToList()
      };

      return state;
    }

    /// <summary>
    /// Raises exactly one of the two events, depending on the flag.
    /// </summary>
    public void Close(bool switchToEditMode)
    {
      (switchToEditMode ? EditModeRequested : ExplorerRequested)?.Invoke(this, EventArgs.Empty);
    }

    public bool IsResting(AccessDeviceType deviceType, Common.Point point)
    {
      // True when there is a grid, rest state is on for the device, and the point lies inside no
      // rest cell. Only visible cells are checked, plus hidden cells when the device is eyes or
      // pointer.
      return Grid != null && GridApp.RestStates.GetRestState(deviceType) && !Grid.Cells.OfType<CellViewModel>().Where(c => c.CellVisibility == Grids.Storage.Grid3.Grids.CellVisibility.Visible || (c.CellVisibility == Grids.Storage.Grid3.Grids.CellVisibility.Hidden && (deviceType == AccessDeviceType.Eyes || deviceType == AccessDeviceType.Pointer))).Any(c => c.IsRestCell(deviceType) && c.ScreenBounds.Contains(point));
    }

    /// <summary>
    /// Every CellViewModel in the current grid becomes a target; with no grid, the collection is
    /// empty.
    /// </summary>
    public TargetCollection CreateTargets()
    {
      var list = new TargetCollection();
      if (Grid == null)
        return list;

      foreach (CellViewModel cell in Grid.Cells.OfType<CellViewModel>())
      {
        list.Add(cell);
      }

      return list;
    }

    /// <summary>
    /// Shift state is kept by the indicator owner, not by this viewer.
    /// </summary>
    public IndicatorStatus ShiftState
    {
      get => GetIndicatorStatus(ToggleShiftCommandDefinition.Instance);

      set => SetIndicatorStatus(ToggleShiftCommandDefinition.Instance, value);
    }

    public void SetIndicatorStatus(IndicatorStateKey key, bool value)
    {
      SetIndicatorStatus(key, value ? IndicatorStatus.On : IndicatorStatus.Off);
    }

    public void SetIndicatorStatus(IndicatorStateKey key, IndicatorStatus status, object sender = null)
    {
      _indicatorStatusOwner.SetIndicatorStatus(key, status, sender);
    }

    public IndicatorStatus GetIndicatorStatus(IndicatorStateKey key)
    {
      return _indicatorStatusOwner.GetIndicatorStatus(key);
    }

    /// <summary>
    /// Null args are replaced by default args. The empty-grid message is re-evaluated, because
    /// targets change along with the grid.
    /// </summary>
    public void RaiseTargetsAvailable(AccessTypeEventArgs args = null)
    {
      TargetsAvailable?.Invoke(this, args ?? new AccessTypeEventArgs());
      NotifyOfPropertyChange(nameof(ShowEmptyGridMessage));
    }

    public Common.Rect ScreenBounds { get; set; }

    /// <summary>
    /// A window counts as the viewer's own only when its handle is in WindowHandles; a null window
    /// gives false.
    /// </summary>
    public bool IsWindowAtPoint(int x, int y, CancellationToken cancellationToken)
    {
      var window = WorkspacePlugIn.GetComputerControl().Windows.WindowAtPoint(x, y, cancellationToken);
      return window != null && WindowHandles.Contains(window.HWnd);
    }

    /// <summary>
    /// Targets use the locale settings of the grid set.
    /// </summary>
    UserLanguage ITargetProvider.Language => GridSet.Locale.Settings;

    public virtual bool IsWindowMinimised => false;

    public void Print(bool? workspace = null)
    {
      ServiceProvider.CreateService<IPrintService>().BeginPrint(CurrentWorkspacePlugIn, GridSet, Grid, workspace);
    }

    /// <summary>
    /// If the service lookup returns null, the lookup is repeated on the next access.
    /// </summary>
    public IPlatformFeatureService PlatformFeatureService => _platformFeatureService ?? (_platformFeatureService = ServiceContainer.GlobalInstance.GetService<IPlatformFeatureService>());

    /// <summary>
    /// With a context, its eye gaze method, or its pointer method when that selects by dwell, sets
    /// the pause. Without a context, the user's enabled eye gaze method is used, else an enabled
    /// dwell pointer method. The pause lasts that method's Timeout. Example: no context, eye gaze
    /// disabled, and a dwell pointer enabled means the pointer's Timeout is used.
    /// </summary>
    public static void PauseBeforeDwellAfterJump(CommandExecutionContext context = null)
    {
      // grid nav applies a temporary pause to prevent accidental selections immediately after a jump
      ScreenAccessMethodBase accessMethod = context != null
        ? context.AccessMethod switch
        {
          EyeGazeAccessMethod eyeGaze => eyeGaze,
          PointerAccessMethod ptr when ptr.SelectionMethod == ScreenSelectionMethod.Dwell => ptr,
          _ => null
        }
        : GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().SingleOrDefault() switch
        {
          { IsEnabled: true } e => e,
          _ => GridApp.User.Settings.AccessSettings.AccessMethods.OfType<PointerAccessMethod>().SingleOrDefault() switch
          {
            { IsEnabled: true, SelectionMethod: ScreenSelectionMethod.Dwell } p => p,
            _ => null
          }
        };

      if (accessMethod != null)
      {
        TemporyDisableAccess(accessMethod.Timeout);
      }
    }

    private static void TemporyDisableAccess(TimeSpan duration)
    {
      // With no current input manager, or no token, nothing is paused.
      var token = InputManager.Current?.GetDisablingToken();
      if (token != null)
      {
        // The token is held for the duration and then disposed in the delay's continuation, off
        // the calling thread.
        Task.Delay(duration).ContinueWith(t => token.Dispose());
      }
    }

    /// <summary>
    /// The viewer never blocks closing, whatever the reason.
    /// </summary>
    public bool RequestCloseView(ViewClosingReason reason)
    {
      return true;
    }
  }
}
