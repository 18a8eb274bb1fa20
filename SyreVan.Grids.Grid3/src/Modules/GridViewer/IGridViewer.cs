/*
 * Contract for the grid viewer, which plug-ins reach through IPlugIn.GridViewer. It combines
 * target provision, screen bounds, window content and input-system ownership with disposal. It
 * exposes the current grid set and grid, the command and plug-in managers, indicator states and
 * computer-control access. It raises events when the grid changes, or when the explorer, edit mode
 * or mouse pointer display is requested. ChangeGrid switches grids and returns a
 * CommandBatchModification.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer;

public interface IGridViewer :
    Input.Targets.ITargetProvider,
    EyeGaze.UI.IScreenBounds,
    Grid3.Modules.GridWindow.ViewModels.IGridWindowContent,
    Grid3.Modules.GridWindow.ViewModels.IWindowContent,
    IDisposable,
    Grid3.Modules.GridWindow.ViewModels.IInputSystemOwner
{
    event EventHandler<GridChangedEventArgs> GridChanged;
    event EventHandler<ComponentModel.ValueEventArgs<MousePointerDisplaySettings>> RequestDisplayMousePointer;
    event EventHandler RequestDisplayMouseDwell;
        event EventHandler ExplorerRequested;
    event EventHandler EditModeRequested;

        Commands.CommandManager CommandManager { get; }

    PlugIns.Framework.IPlugInManager PlugInManager { get; }
    bool IsTouchCornersToShowMenuEnabled { get; }
    bool IsMenuBarVisible { get; set; }
    bool IsRecordingAllowed { get; set; }

    Common.Point CrosshairPoint { get; }

    double CurrentMouseGlideAngle { get; }

    GridSetViewModel GridSet { get; }

    /// <summary>
    /// Native window handles kept in a HashSet, so each handle appears at most once.
    /// </summary>
    System.Collections.Generic.HashSet<IntPtr> WindowHandles { get; }

    GridViewModel Grid { get; }
    bool IsComputerControl { get; }
    bool ShowEmptyGridMessage { get; }

    string EmptyGridMessage1 { get; }
    string EmptyGridMessage2 { get; }

    PlugIns.Framework.Workspace.WorkspacePlugIn CurrentWorkspacePlugIn { get; }
    Input.Indicators.IndicatorStatus ShiftState { get; set; }

        Grids.Grid3.Framework.Platform.IPlatformFeatureService PlatformFeatureService { get; }

        /// <summary>
        /// Temporary computer control access is set per TemporarySetting; a null access is accepted
        /// and can come back from GetComputerControlAccess.
        /// </summary>
        void SetTemporaryComputerControlAccess(ComputerControlAccess? computerControlAccess, Grids.Storage.PlugIns.Access.TemporarySetting setting);
    ComputerControlAccess? GetComputerControlAccess(Grids.Storage.PlugIns.Access.TemporarySetting setting);

    void DisplayMousePointer(MousePointerDisplaySettings settings);
    void DisplayMouseDwell();

    /// <summary>
    /// The context defaults to null, so a grid change can be requested outside any command
    /// execution.
    /// </summary>
    Commands.CommandBatchModification ChangeGrid(GridViewModel grid, Commands.CommandExecutionContext context = null);

    GridViewerState GetGridViewerState();

    void Close(bool switchToEditMode);

    void SetIndicatorStatus(Commands.IndicatorStateKey key, bool value);
    /// <summary>
    /// Unlike the bool overload, this one sets a full IndicatorStatus and can pass the sender
    /// along.
    /// </summary>
    void SetIndicatorStatus(Commands.IndicatorStateKey key, Input.Indicators.IndicatorStatus status, object sender = null);
    Input.Indicators.IndicatorStatus GetIndicatorStatus(Commands.IndicatorStateKey key);

    void RaiseTargetsAvailable(Input.Targets.AccessTypeEventArgs args = null);

    /// <summary>
    /// The workspace flag is nullable and defaults to null, leaving the print target to the
    /// implementation.
    /// </summary>
    void Print(bool? workspace = null);

    /// <summary>
    /// Lets callers holding only IGridViewer subscribe to property changes.
    /// </summary>
    event PropertyChangedEventHandler PropertyChanged;
}
