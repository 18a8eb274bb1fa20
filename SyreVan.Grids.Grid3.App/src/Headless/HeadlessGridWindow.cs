using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The window of the headless program: the program's main window (<see cref="GridWindowViewModel"/>: the Grid Explorer, Grid
    /// Viewer and Grid Editor), shown on a screen that has no pixels. It does for the window's active view what its view would (see
    /// <see cref="HeadlessGridView"/>) and writes what the view shows to the log. The lines it reads stand for touching the screen:
    /// in the viewer a cell's caption, or its column and row ("2,0"), touches that cell through the input layer, and a command's ID
    /// ("Jump.Back", "Settings.GridExplorer") runs that command; in the explorer a grid set's name opens it; in the editor a grid's
    /// name shows that grid and "Close" finishes editing; "quit" ends the program. (Keys pressed as switches reach the viewer through
    /// the input layer instead, and the cells they highlight are logged.)
    /// </summary>
    public sealed class HeadlessGridWindow : IDisposable
    {
        private static readonly TimeSpan ActivationTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan ProlongedCommandMoment = TimeSpan.FromSeconds(2);

        private readonly ILogger _logger;
        private readonly IDispatcher _dispatcher;
        private readonly object _lock = new object();
        private IWindowContent _shown;
        private HeadlessGridView _view;
        private string _gridSets = string.Empty;
        private string _editorGrid;
        // A finger touches again once the program takes touches again: after the user's minimum time between selections (at
        // least the next frame), on the input layer's clock.
        private readonly ManualResetEventSlim _canTouch = new ManualResetEventSlim(true);

        /// <param name="window">The program's main window, which this window then owns; by default a new one.</param>
        public HeadlessGridWindow(ILogger logger, GridWindowViewModel window = null)
        {
            _logger = logger;
            _dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            MainWindow = window ?? new GridWindowViewModel();
            MainWindow.PropertyChanged += OnWindowPropertyChanged;
            if (ServiceContainer.GlobalInstance.GetServiceOrDefault<IWindowManager>() is WindowManager windows)
                windows.WindowOpened += OnWindowOpened;
            Show(MainWindow.ActiveView);
        }

        /// <summary>The program's main window.</summary>
        public GridWindowViewModel MainWindow { get; }

        /// <summary>The grid viewer, while the window shows it.</summary>
        public GridViewerViewModelBase Viewer => MainWindow.ActiveView as GridViewerViewModelBase;

        /// <summary>Reads lines until the input ends, "quit" is read or the program is asked to stop.</summary>
        public void Run(TextReader input, CancellationToken cancellation)
        {
            string line;
            while (!cancellation.IsCancellationRequested && (line = input.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary>Does what the line asks of the active view; false when it asks to end the program.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
                return true;
            if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                return false;

            switch (MainWindow.ActiveView)
            {
                case GridViewerViewModelBase viewer:
                    ExecuteInViewer(viewer, line);
                    break;
                case GridExplorerViewModelBase explorer:
                    ExecuteInExplorer(explorer, line);
                    break;
                case GridEditorViewModelBase editor:
                    ExecuteInEditor(editor, line);
                    break;
                default:
                    _logger.Warn("The window shows nothing.");
                    break;
            }
            return true;
        }

        private static TouchAccessMethod TouchAccess =>
            GridApp.User?.Settings.AccessSettings.AccessMethods.OfType<TouchAccessMethod>().FirstOrDefault() ?? new TouchAccessMethod();

        private void ExecuteInViewer(GridViewerViewModelBase viewer, string line)
        {
            if (CommandDefinitionProvider.Instance.CommandDefinitions.TryGetValue(line, out var definition))
            {
                Run(line, done => viewer.ActivateCommands(new[] { new Command(definition) }, null, done, TouchAccess));
                return;
            }
            var cell = FindCell(viewer, line);
            if (cell == null)
            {
                _logger.Warn($"Grid '{viewer.Grid?.Name}' has no cell '{line}'.");
                return;
            }
            Touch(viewer, cell, line);
        }

        /// <summary>
        /// Touches the cell through the input layer, on the UI thread, as the screen reports a touch; waits until what the touch
        /// runs is done, unless it is a command that runs on until the next touch (a recording) and hasn't ended in a moment: the
        /// next line is then read, and its touch stops it (and may activate its own cell as well).
        /// </summary>
        private void Touch(GridViewerViewModelBase viewer, CellViewModel cell, string line)
        {
            var redirection = viewer.InputManager?.InputRedirection ?? InputRedirection.Instance;
            var running = redirection.RedirectInput;
            var target = (ITarget)cell;
            var doesSomething = cell.IsActivatable(AccessDeviceType.Touch) && cell.GetCommands(null, TouchAccess)?.Any() == true;
            using var done = new ManualResetEventSlim();
            using var prolonging = new ManualResetEventSlim();
            var taken = false;
            EventHandler<CommandBatch> executed = (s, batch) => { if (batch.Trigger == cell) done.Set(); };
            EventHandler prolonged = (s, e) => { if (target.IsExecutingProlongedCommand) prolonging.Set(); };
            EventHandler<DisablingTokenCreatedEventArgs> activated = (s, e) => taken |= e.AccessToIgnoreCancellation == UserAccessMethodType.Touch;
            PropertyChangedEventHandler viewChanged = (s, e) => { if (e.PropertyName == nameof(MainWindow.ActiveView) && MainWindow.ActiveView != null) done.Set(); };
            viewer.CommandManager.CommandBatchExecuted += executed;
            target.ExecutingProlongedCommandChanged += prolonged;
            MainWindow.PropertyChanged += viewChanged;
            try
            {
                _canTouch.Wait(ActivationTimeout);
                var tapped = _dispatcher.InvokeOnUIThread(() =>
                {
                    var input = viewer.InputManager;
                    if (input == null || !(ServiceContainer.GlobalInstance.GetServiceOrDefault<IInputDeviceFactory>() is InputDevices screen))
                        return false;
                    input.DisablingTokenCreated += activated;
                    try
                    {
                        // A grid laid out anew (one whose showing failed part way) is handed to the input layer as the view does.
                        if (HeadlessGridView.Layout(viewer))
                            viewer.RaiseTargetsAvailable();
                        var bounds = cell.ScreenBounds;
                        if (!screen.Tap(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2)))
                            return false;
                    }
                    finally
                    {
                        input.DisablingTokenCreated -= activated;
                    }
                    if (taken)
                        WaitBeforeNextTouch();
                    return true;
                });
                if (!tapped)
                {
                    _logger.Warn("The viewer takes no touches.");
                }
                else if (!taken && running != null)
                {
                    // The touch only stopped what ran until the next touch: it is done once that has ended.
                    if (!SpinWait.SpinUntil(() => redirection.RedirectInput != running, ActivationTimeout))
                        _logger.Warn("What runs until the next touch is still running.");
                }
                else if (!taken)
                {
                    _logger.Warn($"The touch on '{line}' was not taken (the user's access settings take no touches there).");
                }
                else if (!doesSomething)
                {
                    _logger.Info($"Cell '{line}' does nothing.");
                }
                else if (WaitHandle.WaitAny(new[] { done.WaitHandle, prolonging.WaitHandle }, ActivationTimeout) == WaitHandle.WaitTimeout)
                {
                    _logger.Warn($"'{line}' is still running.");
                }
                else if (!done.IsSet && !done.Wait(ProlongedCommandMoment))
                {
                    // It runs until the next touch: once that touch can stop it, the next line is read.
                    SpinWait.SpinUntil(() => done.IsSet || (redirection.RedirectInput != null && redirection.RedirectInput != running), ActivationTimeout);
                }
            }
            finally
            {
                viewer.CommandManager.CommandBatchExecuted -= executed;
                target.ExecutingProlongedCommandChanged -= prolonged;
                MainWindow.PropertyChanged -= viewChanged;
            }
        }

        private void WaitBeforeNextTouch()
        {
            _canTouch.Reset();
            // A timer of its own each time: a timer that completes is stopped after its completion has been told.
            var timer = ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(TouchAccess.MinimumTimeBetweenSelections);
            timer.Completed += (s, e) =>
            {
                timer.Dispose();
                _canTouch.Set();
            };
            timer.Start();
        }

        /// <summary>Hands the view commands to run (on the UI thread) and waits until they have run or the window shows another view.</summary>
        private void Run(string line, Action<Action> activate)
        {
            using var done = new ManualResetEventSlim();
            PropertyChangedEventHandler viewChanged = (s, e) => { if (e.PropertyName == nameof(MainWindow.ActiveView) && MainWindow.ActiveView != null) done.Set(); };
            MainWindow.PropertyChanged += viewChanged;
            try
            {
                _dispatcher.InvokeOnUIThread(() => activate(done.Set));
                if (!done.Wait(ActivationTimeout))
                    _logger.Warn($"'{line}' is still running.");
            }
            finally
            {
                MainWindow.PropertyChanged -= viewChanged;
            }
        }

        private void ExecuteInExplorer(GridExplorerViewModelBase explorer, string line)
        {
            if (CommandDefinitionProvider.Instance.CommandDefinitions.TryGetValue(line, out var definition))
            {
                Run(line, done => explorer.ActivateCommands(new[] { new Command(definition) }, null, done, TouchAccess));
                return;
            }
            // The explorer lists the grid sets as it reads them: a name typed at once waits for the list.
            GridSetItemViewModel item = null;
            SpinWait.SpinUntil(() => (item = GridSets(explorer).FirstOrDefault(g => string.Equals(g.Name, line, StringComparison.CurrentCultureIgnoreCase))) != null,
                TimeSpan.FromSeconds(10));
            if (item == null)
            {
                _logger.Warn($"The Grid Explorer has no grid set '{line}'.");
                return;
            }
            // Touching a grid set opens it: done once it has opened (or failed to).
            Run(line, done => explorer.ActivateCommands(item.GetCommands(done, TouchAccess), item, done, TouchAccess));
            SpinWait.SpinUntil(() => !item.IsOpening, ActivationTimeout);
        }

        private void ExecuteInEditor(GridEditorViewModelBase editor, string line)
        {
            if (line.Equals("Close", StringComparison.OrdinalIgnoreCase))
            {
                var closed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                PropertyChangedEventHandler viewChanged = (s, e) => { if (e.PropertyName == nameof(MainWindow.ActiveView)) closed.TrySetResult(); };
                MainWindow.PropertyChanged += viewChanged;
                try
                {
                    _dispatcher.InvokeOnUIThread(() => editor.HomeTab.FinishEditingCommand.Execute(null));
                    if (!closed.Task.Wait(ActivationTimeout))
                        _logger.Warn("The Grid Editor is still open.");
                }
                finally
                {
                    MainWindow.PropertyChanged -= viewChanged;
                }
                return;
            }
            if (editor.GridSet.Grids.GetGrid(line) == null)
            {
                _logger.Warn($"Grid set '{editor.GridSet.DisplayName}' has no grid '{line}'.");
                return;
            }
            _dispatcher.InvokeOnUIThread(() => editor.ChangeGrid(line));
        }

        private static CellViewModel FindCell(GridViewer viewer, string line)
        {
            var cells = viewer.Grid?.Cells.OfType<CellViewModel>().Where(c => c.IsVisible).ToList();
            if (cells == null)
                return null;

            var position = line.Split(',');
            if (position.Length == 2 && int.TryParse(position[0], out int column) && int.TryParse(position[1], out int row))
                return cells.FirstOrDefault(c => c.Column == column && c.Row == row);

            return cells.FirstOrDefault(c => string.Equals(HeadlessGridView.Caption(c), line, StringComparison.CurrentCultureIgnoreCase));
        }

        private static GridSetItemViewModel[] GridSets(GridExplorerViewModelBase explorer)
        {
            try
            {
                return explorer.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().ToArray();
            }
            catch (InvalidOperationException)
            {
                // The explorer was reading the grid sets meanwhile.
                return Array.Empty<GridSetItemViewModel>();
            }
        }

        private void OnWindowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainWindow.ActiveView))
                Show(MainWindow.ActiveView);
        }

        /// <summary>Shows the window's active view as its view does when it loads, and stops showing the one before.</summary>
        private void Show(IWindowContent view)
        {
            IWindowContent hidden;
            HeadlessGridView hiddenGrid;
            lock (_lock)
            {
                if (view == _shown)
                    return;
                (hidden, hiddenGrid) = (_shown, _view);
                (_shown, _view, _gridSets, _editorGrid) = (view, null, string.Empty, null);
            }
            switch (hidden)
            {
                case GridViewerViewModelBase viewer:
                    viewer.GridChanged -= OnGridChanged;
                    viewer.TargetsAvailable -= OnTargetsAvailable;
                    viewer.RequestDisplayMousePointer -= OnDisplayMousePointer;
                    if (viewer.HasCreatedDesktopTarget && viewer.DesktopTarget is INotifyPropertyChanged hiddenDesktop)
                        hiddenDesktop.PropertyChanged -= OnDesktopPropertyChanged;
                    break;
                case GridExplorerViewModelBase explorer:
                    explorer.PropertyChanged -= OnExplorerPropertyChanged;
                    break;
                case GridEditorViewModelBase editor:
                    editor.PropertyChanged -= OnEditorPropertyChanged;
                    break;
            }
            hiddenGrid?.Dispose();

            switch (view)
            {
                case GridViewerViewModelBase viewer:
                    viewer.GridChanged += OnGridChanged;
                    viewer.TargetsAvailable += OnTargetsAvailable;
                    viewer.RequestDisplayMousePointer += OnDisplayMousePointer;
                    if (viewer.DesktopTarget is INotifyPropertyChanged desktop)
                        desktop.PropertyChanged += OnDesktopPropertyChanged;
                    viewer.RefreshInputSystem();
                    ShowGrid(viewer, viewer.Grid);
                    break;
                case GridExplorerViewModelBase explorer:
                    explorer.PropertyChanged += OnExplorerPropertyChanged;
                    _dispatcher.QueueOnUIThread(() => ShowGridSets(explorer), InvokePriority.Background);
                    break;
                case GridEditorViewModelBase editor:
                    editor.PropertyChanged += OnEditorPropertyChanged;
                    ShowEditorGrid(editor);
                    break;
            }
        }

        private void OnGridChanged(object sender, GridChangedEventArgs e) => ShowGrid((GridViewerViewModelBase)sender, e.GridViewModel);

        private void ShowGrid(GridViewerViewModelBase viewer, GridViewModel grid)
        {
            if (_shown != viewer || grid == null)
                return;
            var shown = new HeadlessGridView(viewer, grid, _logger);
            HeadlessGridView hidden;
            lock (_lock)
            {
                hidden = _view;
                _view = _shown == viewer ? shown : null;
            }
            hidden?.Dispose();
            if (_view != shown)
                shown.Dispose();
        }

        // The cells the viewer shows changed (an auto-content cell's page, a recording kept): what the grid shows now is logged.
        private void OnTargetsAvailable(object sender, AccessTypeEventArgs e) =>
            _dispatcher.QueueOnUIThread(() => { lock (_lock) _view?.ShowCells(); }, InvokePriority.Background);

        // Computer control's click on the desktop: the view shows it where it was made, and says when it has shown it.
        private void OnDisplayMousePointer(object sender, ValueEventArgs<MousePointerDisplaySettings> e)
        {
            if (e.Value.Click is Int32Point click && e.Value.ClickType is MouseClickTypes.Single or MouseClickTypes.Double)
                _logger.Info($"Mouse {e.Value.ClickType.ToString().ToLowerInvariant()} click at {click.X},{click.Y}");
            e.Value.ClickAnimationFinishedCallback?.Invoke();
        }

        // The zoom over the desktop (zoom to click): the view shows the part of the desktop it magnifies, until it ends.
        private void OnDesktopPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IDesktopTarget.ZoomBounds))
                return;
            var desktop = (IDesktopTarget)sender;
            var zoom = desktop.ZoomBounds;
            _logger.Info(desktop.ZoomOwner != null ? $"Zoom on the desktop: {zoom.Width}x{zoom.Height} at {zoom.X},{zoom.Y}" : "Zoom on the desktop ended");
        }

        private void OnExplorerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridExplorerViewModelBase.IsEmpty))
                _dispatcher.QueueOnUIThread(() => ShowGridSets((GridExplorerViewModelBase)sender), InvokePriority.Background);
        }

        private void ShowGridSets(GridExplorerViewModelBase explorer)
        {
            var names = GridSets(explorer).Select(g => g.Name).ToList();
            var shown = names.Count > 0 ? string.Join("; ", names) : explorer.IsEmpty ? "no grid sets" : null;
            lock (_lock)
            {
                if (_shown != explorer || shown == null || shown == _gridSets)
                    return;
                _gridSets = shown;
            }
            _logger.Info($"Grid Explorer: {shown}");
        }

        private void OnEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridEditorViewModelBase.Grid))
                ShowEditorGrid((GridEditorViewModelBase)sender);
        }

        private void ShowEditorGrid(GridEditorViewModelBase editor)
        {
            var grid = editor.Grid;
            lock (_lock)
            {
                if (_shown != editor || grid == null || grid.Name == _editorGrid)
                    return;
                _editorGrid = grid.Name;
            }
            _logger.Info($"Grid Editor: {HeadlessGridView.Describe(grid, editor.GridSet.DisplayName)}");
        }

        // A message box says what it asks (the window manager logs each window's title).
        private void OnWindowOpened(object sender, ValueEventArgs<OpenWindow> e)
        {
            if (e.Value.ViewModel is MessageBoxViewModel box)
                _logger.Info($"Message: {box.Message}");
        }

        public void Dispose()
        {
            MainWindow.PropertyChanged -= OnWindowPropertyChanged;
            if (ServiceContainer.GlobalInstance.GetServiceOrDefault<IWindowManager>() is WindowManager windows)
                windows.WindowOpened -= OnWindowOpened;
            Show(null);
            MainWindow.Dispose();
        }
    }
}
