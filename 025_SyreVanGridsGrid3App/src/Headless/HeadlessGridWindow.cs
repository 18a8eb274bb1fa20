using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The window of the headless program: it shows the current grid set in a grid viewer (none while no grid set is
    /// open), takes the viewer's jumps between grids and grid sets, and writes what the viewer shows to the log.
    /// The lines it reads stand for touching the screen: a cell's caption, or its column and row ("2,0"),
    /// activates that cell; a command's ID ("Jump.Back") runs that command; "quit" ends the program.
    /// (Keys pressed as switches reach the viewer through the input layer instead, and the cells they
    /// highlight are logged.)
    /// </summary>
    public sealed class HeadlessGridWindow : IDisposable
    {
        private static readonly TimeSpan ActivationTimeout = TimeSpan.FromSeconds(30);

        private readonly ILogger _logger;
        private GridViewModel _shownGrid;
        private string _highlighted = string.Empty;

        public HeadlessGridWindow(ILogger logger)
        {
            _logger = logger;
            GridApp.CurrentGridSetChanged += OnCurrentGridSetChangedAsync;
            GridApp.UserChanged += OnUserChanged;
            RegisterNavigationCallbacks();
        }

        public HeadlessGridViewer Viewer { get; private set; }

        /// <summary>Reads lines until the input ends, "quit" is read or the program is asked to stop.</summary>
        public void Run(TextReader input, CancellationToken cancellation)
        {
            string line;
            while (!cancellation.IsCancellationRequested && (line = input.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary>Does what the line asks; false when it asks to end the program.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
                return true;
            if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                return false;

            var viewer = Viewer;
            if (viewer == null)
            {
                _logger.Warn("No grid set is open.");
                return true;
            }

            var accessMethod = GridApp.User.Settings.AccessSettings.AccessMethods.OfType<TouchAccessMethod>().FirstOrDefault() ?? new TouchAccessMethod();
            using var done = new ManualResetEventSlim();
            if (CommandDefinitionProvider.Instance.CommandDefinitions.TryGetValue(line, out var definition))
            {
                viewer.ActivateCommands(new[] { new Command(definition) }, null, done.Set, accessMethod);
            }
            else
            {
                var cell = FindCell(viewer, line);
                if (cell == null)
                {
                    _logger.Warn($"Grid '{viewer.Grid?.Name}' has no cell '{line}'.");
                    return true;
                }
                var commands = cell.IsActivatable(accessMethod.DeviceType) ? cell.GetCommands(done.Set, accessMethod)?.ToList() : null;
                if (commands == null || commands.Count == 0)
                {
                    _logger.Info($"Cell '{line}' does nothing.");
                    return true;
                }
                viewer.ActivateCommands(commands, cell, done.Set, accessMethod);
            }
            if (!done.Wait(ActivationTimeout))
            {
                _logger.Warn($"'{line}' is still running.");
            }
            return true;
        }

        private static CellViewModel FindCell(GridViewer viewer, string line)
        {
            var cells = viewer.Grid?.Cells.OfType<CellViewModel>().Where(c => c.IsVisible).ToList();
            if (cells == null)
                return null;

            var position = line.Split(',');
            if (position.Length == 2 && int.TryParse(position[0], out int column) && int.TryParse(position[1], out int row))
                return cells.FirstOrDefault(c => c.Column == column && c.Row == row);

            return cells.FirstOrDefault(c => string.Equals(Caption(c), line, StringComparison.CurrentCultureIgnoreCase));
        }

        private static string Caption(CellViewModelBase cell) => cell.Content.CaptionAndImageContent?.Caption;

        private void ShowGrid(object sender, GridChangedEventArgs e)
        {
            var grid = e.GridViewModel;
            WatchHighlights(grid);
            var cells = grid.Cells.Where(c => c.IsVisible && !string.IsNullOrEmpty(Caption(c)))
                .Select(c => $"[{c.Column},{c.Row}] {Caption(c)}");
            _logger.Info($"Grid '{grid.Name}' of '{GridApp.CurrentGridSet?.DisplayName}': {string.Join("; ", cells)}");
        }

        // The cells the input layer highlights (a scan, a dwell), logged when they change.
        private void WatchHighlights(GridViewModel grid)
        {
            foreach (var cell in _shownGrid?.Cells.OfType<CellViewModel>() ?? Enumerable.Empty<CellViewModel>())
                cell.HighlightViewModel.PropertyChanged -= OnHighlightChanged;
            _shownGrid = grid;
            foreach (var cell in grid?.Cells.OfType<CellViewModel>() ?? Enumerable.Empty<CellViewModel>())
                cell.HighlightViewModel.PropertyChanged += OnHighlightChanged;
        }

        private void OnHighlightChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A row lights cell by cell: look once the input layer's work on the UI thread is done.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
            {
                var lit = string.Join("; ", _shownGrid?.Cells.OfType<CellViewModel>()
                    .Where(c => c.HighlightViewModel.HighlightBorderColor != Colors.Transparent || c.HighlightViewModel.HighlightBackgroundColor != null)
                    .Select(c => Caption(c) ?? $"[{c.Column},{c.Row}]") ?? Enumerable.Empty<string>());
                if (lit != _highlighted)
                {
                    _highlighted = lit;
                    if (lit.Length > 0)
                        _logger.Info($"Highlighted: {lit}");
                }
            }, InvokePriority.Background);
        }

        private void RegisterNavigationCallbacks()
        {
            GridApp.Navigation?.SetNavigationCallbacks(
                (gridName, context) => Viewer?.ChangeGrid(gridName, context) ?? new CommandBatchModification(),
                ChangeGridSetAsync);
        }

        private void OnUserChanged(object sender, ValueChangedEventArgs<UserViewModel> e) => RegisterNavigationCallbacks();

        private async Task ChangeGridSetAsync(GridSetItem gridSet)
        {
            if (gridSet != null)
            {
                CloseViewer();
                await GridSetItemViewModel.SetCurrentGridSetAsync(gridSet);
            }
        }

        private Task OnCurrentGridSetChangedAsync(object sender, CurrentGridSetChangedEventArgs e)
        {
            CloseViewer();
            if (GridApp.CurrentGridSet == null)
            {
                _logger.Info("No grid set is open: the Grid Explorer would show the user's grid sets.");
                return Task.CompletedTask;
            }

            var viewer = new HeadlessGridViewer(new GridSetViewModel(GridApp.CurrentGridSet), v => new PlugInManager(v, GridApp.PlugInDefinitions));
            viewer.GridChanged += ShowGrid;
            ShowGrid(viewer, new GridChangedEventArgs(viewer.Grid, null));
            Viewer = viewer;
            return Task.CompletedTask;
        }

        private void CloseViewer()
        {
            var viewer = Viewer;
            Viewer = null;
            if (viewer != null)
            {
                viewer.GridChanged -= ShowGrid;
                WatchHighlights(null);
                viewer.Dispose();
            }
        }

        public void Dispose()
        {
            GridApp.CurrentGridSetChanged -= OnCurrentGridSetChangedAsync;
            GridApp.UserChanged -= OnUserChanged;
            GridApp.Navigation?.SetNavigationCallbacks(null, null);
            CloseViewer();
        }
    }
}
