/*
 * Stand-in for the web browser control the program's browser view makes over ChromiumFX (a browser
 * engine): one page (the main frame only) with the grid's scripts run in each document it shows,
 * going to addresses, back and forward through what it has shown, reporting each load as the engine's
 * script bridge does (document loaded, then page loaded), and typing into the focused text field.
 * Zoom, mobile version and attachments are kept as told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComputerControl.Core.Keyboard;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using Newtonsoft.Json;

namespace Chromium
{
    public sealed class ChromiumWebBrowser : IWebBrowserControl
    {
        private const ulong MainFrame = 1;
        private readonly BrowserPage _page = new BrowserPage();
        private readonly ScriptMessageHandler _scriptMessageHandler;
        private readonly Action _onInitialized;
        private readonly TaskCompletionSource _initialized = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly List<string> _history = new List<string>();
        private int _historyIndex = -1;
        private float _zoom = 1;

        /// <summary>Made as the program's <see cref="CreateWebBrowserControlDelegate"/> asks.</summary>
        public static IWebBrowserControl Create(IEnumerable<WebBrowserScript> gridScripts, bool privateBrowsing, Color backgroundColor,
            ScriptMessageHandler scriptMessageHandler, Action onInitializedBrowserCallback)
        {
            return new ChromiumWebBrowser(gridScripts, scriptMessageHandler, onInitializedBrowserCallback);
        }

        private ChromiumWebBrowser(IEnumerable<WebBrowserScript> gridScripts, ScriptMessageHandler scriptMessageHandler, Action onInitialized)
        {
            foreach (var script in gridScripts)
                _page.Scripts.Add(script.Code);
            _scriptMessageHandler = scriptMessageHandler;
            _onInitialized = onInitialized;
            _page.Navigated += (s, e) => _ = OnLoadedAsync(_page.Url?.ToString(), true);
        }

        public event EventHandler<FilterRequestEventArgs> FilterRequest;
        public event EventHandler<NavigatingEventArgs> BeforeLoadPage;
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler Navigated;
        public event EventHandler MainFrameNavigationError;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<JSDialogEventArgs> JSDialog;
        public event EventHandler<DomKeyEventArgs> DomKeyUp;
        public event EventHandler DomMouseUp;
        public event EventHandler<SecurityStateChangedEventArgs> SecurityStateChanged;

        public Uri Url => _page.Url;
        public bool Enabled { get; set; } = true;
        public bool IsMobileVersion { get; private set; }
        public string Attachment { get; private set; }
        public ulong Identifier => MainFrame;
        public string Name => string.Empty;
        public IWebBrowserFrame ParentFrame => null;

        /// <summary>Every script the page was asked to run, in order.</summary>
        public IReadOnlyList<string> ScriptsRun => _page.ScriptsRun;

        public void Navigate(string url)
        {
            EnsureInitialized();
            _ = LoadPageAsync(url);
        }

        public async Task LoadPageAsync(string url)
        {
            EnsureInitialized();
            if (await LoadAsync(url))
            {
                _history.RemoveRange(_historyIndex + 1, _history.Count - _historyIndex - 1);
                _history.Add(url);
                _historyIndex = _history.Count - 1;
            }
        }

        public async Task LoadHtmlAsync(string html)
        {
            EnsureInitialized();
            await _page.LoadHtmlAsync(html);
            await OnLoadedAsync(null, false);
        }

        public Task WaitUntilInitializedAsync()
        {
            EnsureInitialized();
            return _initialized.Task;
        }

        public bool GoBack() => GoTo(_historyIndex - 1);

        public bool GoForward() => GoTo(_historyIndex + 1);

        /// <summary>
        /// Does nothing in this stub, so a load under way goes on, where Chromium would stop it.
        /// </summary>
        public void Stop()
        {
        }

        public void Reload() => GoTo(_historyIndex);

        /// <summary>
        /// Reloads just as Reload does, where Chromium's reload of this kind skips its cache.
        /// </summary>
        public void ReloadWithBypass() => Reload();

        public void SetMobileVersion(bool mobileVersion) => IsMobileVersion = mobileVersion;

        public Task<float> GetZoomAsync() => Task.FromResult(_zoom);

        public void SetZoom(float value) => _zoom = value;

        public void SetAttachment(string attachment) => Attachment = attachment;

        public Task CopySelection(string selectedText)
        {
            SyreVan.Services.ServiceContainer.GlobalInstance.GetServiceOrDefault<SyreVan.Text.IClipboardService>()?.SetClipboard(selectedText);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty in this stub, so nothing is pasted, where Chromium pastes the clipboard into the
        /// focused field.
        /// </summary>
        public void Paste()
        {
        }

        public void SendKeyEvent(KeyEventType eventType, int keyCode, int charCode, ModifierKeys modifiers)
        {
            if (eventType is KeyEventType.Char or KeyEventType.KeyDownChar or KeyEventType.KeyDownCharUp && charCode > 0)
            {
                // Backspace drops the last character of the focused field's value, and typed text
                // is added at the end whatever the caret or selection. No key or input events
                // reach the page, unlike typing in Chromium.
                if (charCode == '\b')
                    _page.Execute("(function (f) { if (f) f.value = f.value.slice(0, -1); })(document.activeElement)");
                else
                    InsertText(((char)charCode).ToString());
            }
            if (eventType is KeyEventType.KeyUp or KeyEventType.KeyDownUp or KeyEventType.KeyDownCharUp)
                DomKeyUp?.Invoke(this, new DomKeyEventArgs(DateTime.Now.Ticks, (uint)keyCode));
        }

        public void InsertText(string input)
        {
            _page.Execute($"(function (f, t) {{ if (f && 'value' in f) f.value = (f.value || '') + t; }})(document.activeElement, {JsonConvert.ToString(input)})");
        }

        public IReadOnlyList<ulong> GetFrameIdentifiers() => new[] { MainFrame };

        public IWebBrowserFrame GetFrameById(ulong frameId) => frameId == MainFrame ? this : null;

        /// <summary>
        /// Always true in this stub, whether or not the page has focus.
        /// </summary>
        public Task<bool> GetIsFocusedAsync() => Task.FromResult(true);

        public Task<JsonResponse> ExecuteJavaScriptAsync(string script)
        {
            try
            {
                return Task.FromResult(new JsonResponse(true, _page.Execute(script), null));
            }
            catch (Exception e)
            {
                return Task.FromResult(new JsonResponse(false, null, e.Message));
            }
        }

        public void Dispose() => _page.Dispose();

        private void EnsureInitialized()
        {
            lock (_initialized)
            {
                if (_initialized.Task.IsCompleted)
                    return;
                _onInitialized?.Invoke();
                _initialized.SetResult();
            }
        }

        private bool GoTo(int index)
        {
            if (index < 0 || index >= _history.Count)
                return false;
            _historyIndex = index;
            _ = LoadAsync(_history[index]);
            return true;
        }

        private async Task<bool> LoadAsync(string url)
        {
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (!uri.IsAbsoluteUri)
                uri = new Uri("http://" + url);

            var filter = new FilterRequestEventArgs(uri);
            FilterRequest?.Invoke(this, filter);
            if (filter.Cancel)
                return false;

            BeforeLoadPage?.Invoke(this, new NavigatingEventArgs(uri, true));
            Navigating?.Invoke(this, new NavigatingEventArgs(uri, true));
            try
            {
                await _page.LoadAsync(uri.ToString());
            }
            catch (Exception e)
            {
                SyreVan.Logger.Instance.Warn($"The page {uri} could not be loaded - {e.Message}");
                MainFrameNavigationError?.Invoke(this, EventArgs.Empty);
                return false;
            }
            await OnLoadedAsync(uri.ToString(), false);
            return true;
        }

        private async Task OnLoadedAsync(string url, bool followed)
        {
            if (followed && url != null)
            {
                _history.RemoveRange(_historyIndex + 1, _history.Count - _historyIndex - 1);
                _history.Add(url);
                _historyIndex = _history.Count - 1;
            }
            // Secure here just for an https address, with no certificate checked as Chromium does.
            SecurityStateChanged?.Invoke(this, new SecurityStateChangedEventArgs(Url?.Scheme == Uri.UriSchemeHttps ? SecurityState.Secure : SecurityState.Insecure));
            TitleChanged?.Invoke(this, new TitleChangedEventArgs(_page.Document?.Title));
            Navigated?.Invoke(this, EventArgs.Empty);
            _scriptMessageHandler?.OnDomContentLoaded(MainFrame);
            _scriptMessageHandler?.OnLoad(MainFrame);
            await Task.CompletedTask;
        }
    }
}
