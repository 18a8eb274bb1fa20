using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Chromium;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The view of the grid the viewer shows, in the program's window where the desktop has it (the desktop's stand-in: a bar along
    /// the foot of its 1920 by 1080 screen): it lays the cells out, logs the grid's cells (again when they change) and the cells the
    /// input layer highlights, and does for its cells
    /// what their views do: a browser cell gets its browser (<see cref="WebBrowserContainer"/> over ChromiumFX) and each page it shows is
    /// logged, a whiteboard cell its offline browser over the whiteboard page, a camera cell is read as its picture is bound, a
    /// conversation list moves to the older and newer conversation and shows which is current, a documents cell does the same for the
    /// word processor's documents, and an animation cell gets its player.
    /// </summary>
    public sealed class HeadlessGridView : IDisposable
    {
        private readonly GridViewerViewModelBase _viewer;
        private readonly GridViewModel _grid;
        private readonly ILogger _logger;
        private readonly IDispatcher _dispatcher;
        private readonly List<Action> _detach = new List<Action>();
        private readonly HashSet<ConversationsViewModelBase> _lists = new HashSet<ConversationsViewModelBase>();
        private string _cells;
        private string _highlighted = string.Empty;
        private bool _disposed;

        public HeadlessGridView(GridViewerViewModelBase viewer, GridViewModel grid, ILogger logger)
        {
            _viewer = viewer;
            _grid = grid;
            _logger = logger;
            _dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            Layout(viewer);
            _cells = Describe(grid, GridApp.CurrentGridSet?.DisplayName);
            _logger.Info(_cells);
            foreach (var cell in grid.Cells.OfType<CellViewModel>())
            {
                Watch(cell.HighlightViewModel, OnHighlightChanged);
                ShowContent(cell.Content);
            }
        }

        public static string Caption(CellViewModelBase cell) => cell.Content.CaptionAndImageContent?.Caption;

        /// <summary>A grid as the log shows it: its name, its grid set's, and each visible cell with a caption at its column and row.</summary>
        public static string Describe(GridViewModel grid, string gridSet)
        {
            var cells = grid.Cells.Where(c => c.IsVisible && !string.IsNullOrEmpty(Caption(c))).Select(c => $"[{c.Column},{c.Row}] {Caption(c)}");
            return $"Grid '{grid.Name}' of '{gridSet}': {string.Join("; ", cells)}";
        }

        /// <summary>
        /// Lays the viewer's grid out over the program's window on the desktop's screen, each cell over its columns and rows, as the
        /// view's layout does, and tells the viewer the window is its own (gaze and pointer there are on the grid); true when a cell
        /// has moved (a grid laid out for the first time).
        /// </summary>
        public static bool Layout(GridViewerViewModelBase viewer)
        {
            var window = ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>().Windows.GridWindow;
            var area = new Rect(window.Position.X, window.Position.Y, window.Position.Width, window.Position.Height);
            viewer.WindowHandles.Add(window.HWnd);
            viewer.ScreenBounds = area;
            var grid = viewer.Grid;
            var moved = false;
            if (grid == null)
                return moved;
            double width = area.Width / Math.Max(1, grid.ColumnDefinitions.Count), height = area.Height / Math.Max(1, grid.RowDefinitions.Count);
            foreach (var cell in grid.Cells.OfType<CellViewModel>())
            {
                var bounds = new Rect(area.X + cell.Column * width, area.Y + cell.Row * height, Math.Max(1, cell.ColumnSpan) * width, Math.Max(1, cell.RowSpan) * height);
                if (!cell.ScreenBounds.Equals(bounds))
                {
                    cell.ScreenBounds = bounds;
                    moved = true;
                }
            }
            return moved;
        }

        /// <summary>Logs the grid's cells when what they show has changed (on the UI thread).</summary>
        public void ShowCells()
        {
            if (_disposed || _viewer.Grid != _grid)
                return;
            var cells = Describe(_grid, GridApp.CurrentGridSet?.DisplayName);
            if (cells == _cells)
                return;
            _cells = cells;
            _logger.Info(cells);
        }

        private void ShowContent(object content)
        {
            switch (content)
            {
                case WebBrowserPageViewModel page when page.PlugIn != null:
                    ShowBrowser(page);
                    break;
                case OfflineWebBrowserLiveCellViewModel whiteboard when whiteboard.PlugIn != null && whiteboard.PlugIn.WebBrowserControl == null:
                    whiteboard.PlugIn.WebBrowserControl = new HeadlessWhiteboard(whiteboard.GetResourcePath(), _logger);
                    break;
                case CameraLiveCellViewModel camera:
                    // The cell's picture is bound: read when shown and whenever the cell says it changed (which starts the camera).
                    ReadCamera(camera);
                    Watch(camera, (s, e) => { if (e.PropertyName is nameof(camera.CameraImage) or nameof(camera.NoActiveCameraSymbol)) ReadCamera(camera); });
                    break;
                case LiveCellContentStackViewModel<MessageLiveCellContentViewModelBase> messages:
                    ShowConversations(messages.CurrentContent as ConversationsViewModelBase);
                    Watch(messages, (s, e) => { if (e.PropertyName == nameof(messages.CurrentContent)) ShowConversations(messages.CurrentContent as ConversationsViewModelBase); });
                    break;
                case PhoneLogLiveCellViewModel calls:
                    ShowConversations(calls.CallLog);
                    break;
                case WordProcessorLiveCellViewModel documents:
                    ShowDocuments(documents);
                    break;
                case AnimationLiveCellViewModel animation when animation.PlugIn != null && animation.PlugIn.AnimationPlayer == null:
                    // The player lives while the plug-in's grids show an animation (the plug-in disposes it).
                    animation.PlugIn.AnimationPlayer = new HeadlessAnimationPlayer(animation, _logger);
                    break;
            }
        }

        // The browser view keeps the plug-in's one browser while the plug-in lives (the plug-in disposes it), and shows its pages.
        private void ShowBrowser(WebBrowserPageViewModel page)
        {
            var plugIn = page.PlugIn;
            var browser = plugIn.WebBrowserContainer;
            if (browser == null)
            {
                browser = new WebBrowserContainer(page, ChromiumWebBrowser.Create);
                plugIn.SetWebBrowserContainerAsync(browser).ContinueWith(t => _logger.Error(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }
            EventHandler<TitleChangedEventArgs> shown = (s, e) => _logger.Info($"Web page '{e.Title}': {browser.Browser?.Url}");
            browser.DocumentTitleChanged += shown;
            _detach.Add(() => browser.DocumentTitleChanged -= shown);
        }

        private void ReadCamera(CameraLiveCellViewModel camera) =>
            _dispatcher.QueueOnUIThread(() =>
            {
                if (!_disposed && !camera.IsDisposed)
                    _ = camera.CameraImage ?? camera.NoActiveCameraSymbol;
            });

        /// <summary>
        /// The list view's moves (to the next, older, conversation and the previous, newer, one), and what it shows: which of how
        /// many conversations is the current one, logged when that changes.
        /// </summary>
        private void ShowConversations(ConversationsViewModelBase list)
        {
            if (list == null || !_lists.Add(list))
                return;
            if (list.NextItem == null)
            {
                list.NextItem = () => Move(list, 1);
                list.PreviousItem = () => Move(list, -1);
            }
            string shown = null;
            void Show() => _dispatcher.QueueOnUIThread(() =>
            {
                var current = list.Conversations.IndexOf(list.CurrentItem);
                var text = current < 0 ? null : $"Conversation {current + 1} of {list.Conversations.Count}: {list.GetContactAddress()}";
                if (!_disposed && text != null && text != shown)
                    _logger.Info(shown = text);
            }, InvokePriority.Background);
            NotifyCollectionChangedEventHandler changed = (s, e) => Show();
            list.Conversations.CollectionChanged += changed;
            _detach.Add(() => list.Conversations.CollectionChanged -= changed);
            Watch(list, (s, e) => { if (e.PropertyName == nameof(list.CurrentItem)) Show(); });
            Show();
        }

        private static void Move(ConversationsViewModelBase list, int by)
        {
            var index = list.Conversations.IndexOf(list.CurrentItem) + by;
            if (index >= 0 && index < list.Conversations.Count)
                list.CurrentItem = list.Conversations[index];
        }

        /// <summary>
        /// The documents list's moves (to the next, older, document and the previous, newer, one: the one selected opens in the word
        /// processor), and which of how many documents is open, logged when that changes.
        /// </summary>
        private void ShowDocuments(WordProcessorLiveCellViewModel documents)
        {
            documents.NextItem = () => Move(documents, 1);
            documents.PreviousItem = () => Move(documents, -1);
            string shown = null;
            void Show() => _dispatcher.QueueOnUIThread(() =>
            {
                var current = documents.Documents.IndexOf(documents.CurrentItem);
                var text = current < 0 ? null : $"Document {current + 1} of {documents.Documents.Count}: {documents.CurrentItem.PlainText}";
                if (!_disposed && text != null && text != shown)
                    _logger.Info(shown = text);
            }, InvokePriority.Background);
            NotifyCollectionChangedEventHandler changed = (s, e) => Show();
            documents.Documents.CollectionChanged += changed;
            _detach.Add(() => documents.Documents.CollectionChanged -= changed);
            Watch(documents, (s, e) => { if (e.PropertyName == nameof(documents.CurrentItem)) Show(); });
            Show();
        }

        private static void Move(WordProcessorLiveCellViewModel documents, int by)
        {
            var index = documents.Documents.IndexOf(documents.CurrentItem) + by;
            if (index >= 0 && index < documents.Documents.Count)
                documents.CurrentItem = documents.Documents[index];
        }

        private void OnHighlightChanged(object sender, PropertyChangedEventArgs e)
        {
            // A row lights cell by cell: look once the input layer's work on the UI thread is done.
            _dispatcher.QueueOnUIThread(() =>
            {
                if (_disposed)
                    return;
                var lit = string.Join("; ", _grid.Cells.OfType<CellViewModel>()
                    .Where(c => c.HighlightViewModel.HighlightBorderColor != Colors.Transparent || c.HighlightViewModel.HighlightBackgroundColor != null)
                    .Select(c => Caption(c) ?? $"[{c.Column},{c.Row}]"));
                if (lit != _highlighted)
                {
                    _highlighted = lit;
                    if (lit.Length > 0)
                        _logger.Info($"Highlighted: {lit}");
                }
            }, InvokePriority.Background);
        }

        private void Watch(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            source.PropertyChanged += handler;
            _detach.Add(() => source.PropertyChanged -= handler);
        }

        public void Dispose()
        {
            _disposed = true;
            foreach (var detach in _detach)
                detach();
        }

        /// <summary>
        /// The whiteboard's offline browser (ChromiumFX's, over the whiteboard page): each command runs in the page, and what the page
        /// shows (its text) is logged when it has changed.
        /// </summary>
        public sealed class HeadlessWhiteboard : IOfflineWebBrowserControl
        {
            private const string ShownText = "(function () { var b = document.body.cloneNode(true); " +
                "Array.prototype.slice.call(b.querySelectorAll('script, style')).forEach(function (e) { e.parentNode.removeChild(e); }); return b.textContent; })()";
            private readonly ILogger _logger;
            private string _shown = string.Empty;

            public HeadlessWhiteboard(Uri page, ILogger logger)
            {
                _logger = logger;
                Browser = new ChromiumOfflineWebBrowser(page);
            }

            public ChromiumOfflineWebBrowser Browser { get; }

            public async Task ExecuteJavaScript(string script)
            {
                await Browser.ExecuteJavaScript(script);
                string shown;
                try
                {
                    shown = Regex.Replace(Browser.Page.Execute(ShownText) ?? string.Empty, @"\s+", " ").Trim();
                }
                catch (Exception)
                {
                    return; // no page
                }
                lock (this)
                {
                    if (shown == _shown)
                        return;
                    _shown = shown;
                }
                _logger.Info($"Whiteboard: {shown}");
            }

            public void Dispose() => Browser.Dispose();
        }

        /// <summary>
        /// An animation cell's player: it takes the keys and scripts the plug-in queues for the animation, as the animation's page
        /// would be handed them, and logs them (the page itself opens only under its library's licence).
        /// </summary>
        public sealed class HeadlessAnimationPlayer : IDisposable
        {
            private readonly BrowserAnimationPlugInBase _plugIn;
            private readonly string _animation;
            private readonly ILogger _logger;
            private readonly StringBuilder _keys = new StringBuilder();
            private readonly List<string> _scripts = new List<string>();

            public HeadlessAnimationPlayer(AnimationLiveCellViewModel cell, ILogger logger)
            {
                _plugIn = cell.PlugIn;
                _animation = cell._animationName;
                _logger = logger;
                _plugIn.KeyPress += OnKeyPress;
                _plugIn.JavaScriptActionEvent += OnScriptAction;
                OnKeyPress(null, EventArgs.Empty);
                OnScriptAction(null, EventArgs.Empty);
            }

            /// <summary>The keys handed to the animation, in turn.</summary>
            public string Keys { get { lock (_keys) return _keys.ToString(); } }

            /// <summary>The scripts run in the animation, in turn.</summary>
            public string[] Scripts { get { lock (_scripts) return _scripts.ToArray(); } }

            public bool Disposed { get; private set; }

            private void OnKeyPress(object sender, EventArgs e)
            {
                foreach (var key in _plugIn.GetKeyPresses())
                {
                    lock (_keys)
                        _keys.Append(key);
                    _logger.Info($"Animation '{_animation}' key: {(key is char c && !char.IsControl(c) ? c.ToString() : $"U+{(int?)key ?? 0:X4}")}");
                }
            }

            private void OnScriptAction(object sender, EventArgs e)
            {
                foreach (var script in _plugIn.GetJavaScriptActions())
                {
                    lock (_scripts)
                        _scripts.Add(script);
                    _logger.Info($"Animation '{_animation}' script: {script}");
                }
            }

            public void Dispose()
            {
                _plugIn.KeyPress -= OnKeyPress;
                _plugIn.JavaScriptActionEvent -= OnScriptAction;
                Disposed = true;
            }
        }
    }
}
