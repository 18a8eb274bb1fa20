/*
 * Hosts an embedded web browser control for a grid page and connects it to cursor navigation,
 * speech and synthetic keyboard input. A static constructor builds one shared list of page
 * scripts: a translations object followed by embedded JavaScript resources. Each new browser gets
 * that list plus an optional per-page extensions script. Browser events are passed on as this
 * container's own events, while DOM key and mouse releases go through a queue whose handler raises
 * TextContextChanged. Hot spot, chunk and word cursors and a chunk speaker all wrap the current
 * Browser and are rebuilt whenever it is recreated; moving one cursor realigns the others through
 * the On...CursorMovedAsync helpers.
 */
using SyreVan.ComputerControl.Core.Keyboard;
using SyreVan.ComputerControl.Core.Keyboard.Layouts;
using SyreVan.ComputerControl.Core.Parser;
using SyreVan.ComputerControl.Core.Keyboard.Tokens;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Scanning.Events;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.HotSpots;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.ReadingMode;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Speaking;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.AlternateContent;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.WebBrowserSettings;
using SyreVan.Grids.Services;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;
using SyreVan.Threading.Tasks;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserContainer : ViewModelBase
    {
        /// <summary>
        /// Filled once by the static constructor in a fixed order: the Translations script first,
        /// then the eight embedded resources in the order of resourceNames. GetScripts hands them
        /// to each new browser in that same order.
        /// </summary>
        public static readonly IReadOnlyList<WebBrowserScript> GridScripts;

        /// <summary>
        /// Becomes true when the browser reports it is initialized. It is false only while
        /// RaiseHotSpotsAvailable is running its handlers.
        /// </summary>
        public bool CanExecuteCommands { get; private set; }

        public event EventHandler<HotSpot> HotSpotChanged;
        /// <summary>
        /// The value is true when a frame's body is set up for the first time (a new page) and
        /// false when OnDocumentMutated reports a change to the existing page.
        /// </summary>
        public event EventHandler<ValueEventArgs<bool>> HotSpotsAvailable;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<SecurityStateChangedEventArgs> SecurityStateChanged;
        public event EventHandler<TitleChangedEventArgs> DocumentTitleChanged;
        public event EventHandler<ValueEventArgs<string>> UrlChanged;
        public event EventHandler<ValueEventArgs<bool>> ReadingModeStatusChanged;
        public event EventHandler<ValueEventArgs<bool>> MobileVersionStatusChanged;
        /// <summary>
        /// Raised from _inputEventQueue's Execute handler, which the constructor wires up; DOM
        /// key-up and mouse-up events are what get enqueued.
        /// </summary>
        public event EventHandler TextContextChanged;
        public event EventHandler BrowserRecreated;
        public event EventHandler DocumentMutated;

        /// <summary>
        /// Raises HotSpotsAvailable(false) before DocumentMutated, so hot spot listeners refresh
        /// first, and do so while commands are blocked.
        /// </summary>
        internal void OnDocumentMutated()
        {
            RaiseHotSpotsAvailable(false);
            DocumentMutated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requires a live Browser; the path is passed through unchanged.
        /// </summary>
        internal void StoreAttachment(string fullPath)
        {
            Browser.SetAttachment(fullPath);
        }

        /// <summary>
        /// Can be null. The constructor and RecreateBrowser check for null, but the other members
        /// that read it assume it is set.
        /// </summary>
        private WebBrowserPlugIn PlugIn => _viewModel.PlugIn;

        /// <summary>
        /// Runs once per process. Each key is the English label and each value is its translation
        /// in the "Web Browser" context, so page scripts can look up labels through
        /// window._grid_translations.
        /// </summary>
        static WebBrowserContainer()
        {
            var translations = new Dictionary<string, string>
            {
                { "Dropdown:", "Dropdown:".T("Web Browser") },
                { "Options are:", "Options are:".T("Web Browser") },
                { "Text:", "Text:".T("Web Browser") },
                { "OBJECT", "OBJECT".T("Web Browser") },
                { "(Image)", "(Image)".T("Web Browser") }
            };

            // Each pair becomes 'key': 'value' and the pairs are joined with ", ". For example,
            // with an untranslated entry the result is 'Text:': 'Text:'.
            string formattedTranslations = string.Join(", ", translations.Select(x => $@"'{x.Key}': '{x.Value}'"));

            var scripts = new List<WebBrowserScript>();
            // In the interpolated string, {{ and }} are literal braces around the interpolated
            // list, so the script reads window._grid_translations = {'Dropdown:': '...', ...};.
            scripts.Add(new WebBrowserScript("Translations", $"window._grid_translations = {{{formattedTranslations}}};"));

            string[] resourceNames =
            {
                "SmoothScroll",
                "Core",
                "Cursors",
                "HotSpots",
                "Speaking",
                "ReadingMode",
                "Mutations",
                "Styles"
            };

            // Resources are read from the assembly that holds WebBrowserPlugIn; "Core" resolves to
            // the ...WebBrowser.Scripts.Core.js resource. If a name is absent,
            // GetManifestResourceStream returns null and the StreamReader constructor throws. That
            // makes the static constructor fail, and any later use of the type throws
            // TypeInitializationException.
            var typeInfo = typeof(WebBrowserPlugIn).GetTypeInfo();
            foreach (string resourceName in resourceNames)
            {
                using (Stream stream = typeInfo.Assembly.GetManifestResourceStream("SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Scripts." + resourceName + ".js"))
                using (var reader = new StreamReader(stream))
                {
                    scripts.Add(new WebBrowserScript(resourceName, reader.ReadToEnd()));
                }
            }

            GridScripts = scripts;
        }

        /// <summary>
        /// Null unless the view model's WebBrowserExtensions carries Code. When set, GetScripts
        /// yields it after all the grid scripts.
        /// </summary>
        private readonly WebBrowserScript _extensionsScript;
        private readonly WebBrowserPageViewModel _viewModel;
        private readonly CreateWebBrowserControlDelegate _createWebBrowserControl;
        private readonly ISpeechService _speechService;
        /// <summary>
        /// Holds DOM key-up and mouse-up event args until they are processed. The constructor
        /// subscribes the handler and starts DoWork.
        /// </summary>
        private readonly BlockingExecutionQueue<EventArgs> _inputEventQueue;

        /// <summary>
        /// The three cursors and the speaker below are built around the Browser that existed when
        /// RecreateBrowser last ran. They are replaced together on every recreate.
        /// </summary>
        private HotSpotCursor _hotSpotCursor;
        private ChunkCursor _chunkCursor;
        private WordCursor _wordCursor;
        private ChunkSpeaker _chunkSpeaker;

        /// <summary>
        /// Null after DestroyBrowser until the factory returns a new control.
        /// </summary>
        private IWebBrowserControl _browser;

        /// <summary>
        /// The setter raises a property change for every assignment, including the null that
        /// DestroyBrowser assigns.
        /// </summary>
        public IWebBrowserControl Browser { get => _browser;
            set
            {
                _browser = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Modifier flags kept across separate KeyDown, KeyUp and KeyPress calls. This is separate
        /// from the local flags that SendKeys builds for each call.
        /// </summary>
        private ModifierKeys _modifierKeys;

        public WebBrowserContainer(WebBrowserPageViewModel viewModel, CreateWebBrowserControlDelegate createWebBrowserControl)
        {
            _viewModel = viewModel;
            _createWebBrowserControl = createWebBrowserControl;
            _speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();

            // When there is no plug-in, the browser is created with private browsing off. This
            // call relies on _viewModel and _createWebBrowserControl, which are already assigned
            // above.
            RecreateBrowser(PlugIn?.IsPrivateBrowsingEnabled ?? false);

            if (viewModel.WebBrowserExtensions.Code != null)
            {
                using (Stream stream = viewModel.WebBrowserExtensions.Code.GetStream())
                using (var reader = new StreamReader(stream))
                {
                    _extensionsScript = new WebBrowserScript("_Extensions.js", reader.ReadToEnd());
                }
            }

            // The handler registered below ignores the event args it is given and only raises
            // TextContextChanged.
            _inputEventQueue = AddDisposable(new BlockingExecutionQueue<EventArgs>());
            AddDisposableEventHandler<EventHandler<EventArgs>>(
                e => _inputEventQueue.Execute += e,
                e => _inputEventQueue.Execute -= e,
                delegate
                {
                    TextContextChanged?.Invoke(this, EventArgs.Empty);
                });

            // The returned task is not awaited, so the constructor returns while DoWork runs on a
            // thread-pool thread.
            Task.Run(() => _inputEventQueue.DoWork());
        }

        /// <summary>
        /// This is a lazy iterator, so the sequence is built when the browser factory enumerates
        /// it: grid scripts first, then the extensions script when one exists.
        /// </summary>
        public IEnumerable<WebBrowserScript> GetScripts()
        {
            foreach (var gridScript in GridScripts)
            {
                yield return gridScript;
            }

            if (_extensionsScript != null)
            {
                yield return _extensionsScript;
            }
        }

        public void SetMobileVersion(bool mobileVersion)
        {
            Browser.SetMobileVersion(mobileVersion);
        }

        /// <summary>
        /// Destroys the old control and its handlers first, so the old browser raises no events
        /// into this container, then builds new cursors around the new control. The start URL is
        /// PlugIn.Url, falling back to the home page and then to about:blank. For example, a Url of
        /// "  " is whitespace, so the home page is used; if that is also null, about:blank is used.
        /// </summary>
        public void RecreateBrowser(bool isPrivateBrowsing)
        {
            DestroyBrowser();
            // Event handlers are not attached here. The factory calls HandleBrowserInitialized
            // back once the control is ready.
            Browser = _createWebBrowserControl(GetScripts(), isPrivateBrowsing, _viewModel.StyleContent.BackgroundColor, new ScriptMessageHandler(this), HandleBrowserInitialized);
            _chunkCursor = new ChunkCursor(Browser);
            _wordCursor = new WordCursor(Browser);
            _hotSpotCursor = new HotSpotCursor(Browser);
            _chunkSpeaker = new ChunkSpeaker(Browser, _speechService);

            if (PlugIn != null)
            {
                var url = string.IsNullOrWhiteSpace(PlugIn.Url)
                    ? (_viewModel.WebBrowserSettings.HomePage ?? "about:blank")
                    : PlugIn.Url;

                NavigateUrl(url);
            }

            BrowserRecreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs as the factory's initialization callback. It subscribes exactly the nine handlers
        /// that DestroyBrowser removes, so both lists must change together. Browser.Enabled is read
        /// from CanClickInWritingArea only at this point.
        /// </summary>
        private void HandleBrowserInitialized()
        {
            Browser.Enabled = _viewModel.CanClickInWritingArea;
            Browser.TitleChanged += OnDocumentTitleChanged;
            Browser.FilterRequest += OnFilterRequest;
            Browser.Navigating += OnWebBrowserNavigating;
            Browser.Navigated += OnWebBrowserNavigated;
            Browser.MainFrameNavigationError += OnWebBrowserNavigationError;
            Browser.SecurityStateChanged += OnSecurityStateChanged;
            Browser.DomKeyUp += OnBrowserKeyUp;
            Browser.DomMouseUp += OnBrowserMouseUp;
            Browser.JSDialog += OnJSDialog;

            // Commands are allowed only once the handlers are attached.
            CanExecuteCommands = true;
        }

        /// <summary>
        /// Does nothing when no browser exists, so it can run from RecreateBrowser and again from
        /// OnDispose. Setting Browser to null raises a property change.
        /// </summary>
        private void DestroyBrowser()
        {
            if (Browser != null)
            {
                Browser.TitleChanged -= OnDocumentTitleChanged;
                Browser.FilterRequest -= OnFilterRequest;
                Browser.Navigating -= OnWebBrowserNavigating;
                Browser.Navigated -= OnWebBrowserNavigated;
                Browser.MainFrameNavigationError -= OnWebBrowserNavigationError;
                Browser.SecurityStateChanged -= OnSecurityStateChanged;
                Browser.DomKeyUp -= OnBrowserKeyUp;
                Browser.DomMouseUp -= OnBrowserMouseUp;
                Browser.JSDialog -= OnJSDialog;

                Browser.Dispose();
                Browser = null;
            }
        }

        protected override void OnDispose()
        {
            DestroyBrowser();
        }

        /// <summary>
        /// Key and mouse releases are queued rather than handled here, so the browser's event
        /// callback returns at once.
        /// </summary>
        private void OnBrowserMouseUp(object sender, EventArgs e) => _inputEventQueue.Enqueue(e);
        private void OnBrowserKeyUp(object sender, EventArgs e) => _inputEventQueue.Enqueue(e);
        private void OnSecurityStateChanged(object sender, SecurityStateChangedEventArgs e) => SecurityStateChanged?.Invoke(this, e);

        /// <summary>
        /// Always raises LoadingStateChanged first. For Finished only, it asks the injected script
        /// for the element that should start active, and puts the hot spot cursor on the first hot
        /// spot in that element's chunk. It then clears any onbeforeunload handler, so leaving the
        /// page shows no prompt. Every exception in that step is swallowed.
        /// </summary>
        private async Task RaiseLoadingStateChangedAsync(LoadingState state)
        {
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(state));

            // Check document focus when loading is finished
            if (state == LoadingState.Finished)
            {
                try
                {
                    // window._grid_getInitialActiveElement comes from the injected scripts. A null
                    // reference means no element is moved to.
                    var activeElementReference = await Browser.GetElementReferenceAsync("window._grid_getInitialActiveElement()");
                    if (activeElementReference != null)
                    {
                        await _hotSpotCursor.MoveToFirstInChunkAsync(activeElementReference);
                    }
                    await Browser.EvaluateJavaScriptAsync("window.onbeforeunload = null");
                }
                catch
                {
                    // Synchronous JavaScript execution is partly supported with Cef and may fail.
                }
            }
        }

        /// <summary>
        /// Returns quietly when there is no browser or the frame id is unknown. Only the main
        /// frame, whose id equals Browser.Identifier, raises DomContentLoaded. Any frame, including
        /// an iframe, can still raise HotSpotsAvailable(true) the first time its body appears.
        /// </summary>
        internal async Task OnDomContentLoaded(ulong frameId)
        {
            if (Browser == null)
            {
                return;
            }

            try
            {
                var frame = Browser.GetFrameById(frameId);
                if (frame == null)
                {
                    return;
                }

                if (frameId == Browser.Identifier)
                {
                    await RaiseLoadingStateChangedAsync(LoadingState.DomContentLoaded);
                }

                // A null result from bool? does not equal true, so it counts as not ready. The
                // data-grid-initialized attribute stops a second call for the same body from
                // raising the event again.
                if (await frame.EvaluateJavaScriptAsync<bool?>("document.body !== null && !document.body.hasAttribute('data-grid-initialized')") == true)
                {
                    // Initialize page once document.body is available

                    RaiseHotSpotsAvailable(true);
                    // The mark is set after the handlers have run, so the handlers still see an
                    // unmarked body.
                    await frame.EvaluateJavaScriptAsync("document.body.setAttribute('data-grid-initialized', 'true')");
                }
            }
            catch (JavaScriptExecutionException)
            {
                // JS may fail if the frame is replaced while we are attempting to set it up.
            }
        }

        /// <summary>
        /// Only the main frame's load reports Finished, which triggers the initial focus step in
        /// RaiseLoadingStateChangedAsync. Loads of other frames are ignored.
        /// </summary>
        internal async Task OnLoad(ulong frameId)
        {
            if (Browser == null)
            {
                return;
            }

            try
            {
                ulong mainFrameId = Browser.Identifier;
                if (frameId == mainFrameId)
                {
                    await RaiseLoadingStateChangedAsync(LoadingState.Finished);
                }
            }
            catch (JavaScriptExecutionException)
            {
                // JS may fail if the frame is replaced while we are attempting to set it up.
            }
        }

        /// <summary>
        /// Checks through the page helper that the clicked element is still present. It then moves
        /// the chunk cursor to the chunk containing it, and OnChunkCursorMovedAsync realigns the
        /// hot spot and word cursors.
        /// </summary>
        internal async Task OnDomClick(HtmlElementReference clickedElement)
        {
            try
            {
                var elementStillExists = await Browser.EvaluateJavaScriptAsync<bool>(
                    clickedElement,
                    "document._grid_getElementById('" + clickedElement.ElementID + "') !== null");

                if (!elementStillExists)
                {
                    // Clicked element has been deleted from the document,
                    // so we can't work with it after this point.
                    return;
                }

                var oldChunk = await _chunkCursor.GetCurrent();
                await _chunkCursor.MoveToChunkContainingAsync(clickedElement);
                await OnChunkCursorMovedAsync(oldChunk, await _chunkCursor.GetCurrent());
            }
            catch (JavaScriptExecutionException)
            {
                // The element that was clicked has still been deleted, possibly as part of the onclick handler.
            }
        }

        private void OnDocumentTitleChanged(object sender, TitleChangedEventArgs e)
        {
            DocumentTitleChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The request is cancelled whenever the configured filters, applied with the configured
        /// filter type, do not accept its URL.
        /// </summary>
        private void OnFilterRequest(object sender, FilterRequestEventArgs e)
        {
            e.Cancel = !_viewModel.WebBrowserSettings.UrlFilters.Evaluate(e.Uri.ToString(), _viewModel.WebBrowserSettings.UrlFilterType);
        }

        /// <summary>
        /// Speech stops on any navigation, including one inside a sub-frame. Loading Started is
        /// reported only for the main frame.
        /// </summary>
        private void OnWebBrowserNavigating(object sender, NavigatingEventArgs e)
        {
            StopSpeaking();
            if (e.IsMainFrame)
            {
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(LoadingState.Started));
            }
        }

        private void OnWebBrowserNavigated(object sender, EventArgs e)
        {
            UrlChanged?.Invoke(this, new ValueEventArgs<string>(Browser.Url?.ToString()));
        }

        /// <summary>
        /// Reports Finished directly instead of through RaiseLoadingStateChangedAsync. After a
        /// failed navigation, listeners stop waiting, but no initial focus step runs.
        /// </summary>
        private void OnWebBrowserNavigationError(object sender, EventArgs e)
        {
            UrlChanged?.Invoke(this, new ValueEventArgs<string>(Browser.Url?.ToString()));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(LoadingState.Finished));
        }

        /// <summary>
        /// The page's dialog message is shown as an application notification. This handler does not
        /// answer the dialog itself.
        /// </summary>
        private void OnJSDialog(object sender, JSDialogEventArgs e)
        {
            Notification.Enqueue(e.Message, new LibrarySymbol("[GRID3X]world.wmf"), CommandCategories.WebBrowser.DefaultColour, null, "Message from the webpage".T("Web Browser"));
        }

        /// <summary>
        /// The lock stops overlapping calls from page loads and mutations from interleaving.
        /// CanExecuteCommands is false while the handlers run and is restored in finally, even on
        /// error. If one subscriber throws, the exception is logged and not rethrown, and
        /// subscribers after it in the invocation list are not called.
        /// </summary>
        private void RaiseHotSpotsAvailable(bool isNewPage)
        {
            lock (this)
            {
                CanExecuteCommands = false;

                try
                {
                    HotSpotsAvailable?.Invoke(this, new ValueEventArgs<bool>(isNewPage));
                }
                catch (Exception exc)
                {
                    Logger.Instance.InfoFormat("Error while refreshing hotspots: {0}", exc);
                }
                finally
                {
                    CanExecuteCommands = true;
                }
            }
        }

        /// <summary>
        /// Does nothing when no browser exists. The text goes through OmniBar.GetUrl before
        /// navigation.
        /// </summary>
        public void NavigateUrl(string url)
        {
            if (Browser != null)
            {
                Browser.Navigate(OmniBar.GetUrl(url));
            }
        }

        /// <summary>
        /// ReadingModeManager gets the page style and the grid set's theme. The value it returns,
        /// which is the resulting state, is what the event reports.
        /// </summary>
        public async Task ToggleReadingModeAsync(ToggleAction action)
        {
            var enabled = await ReadingModeManager.ToggleAsync(action, Browser, _viewModel.StyleContent, PlugIn.GridViewer.GridSet.AppearanceSettings.Theme);
            ReadingModeStatusChanged?.Invoke(this, new ValueEventArgs<bool>(enabled));
        }

        /// <summary>
        /// Runs synchronously. When the requested state already holds it returns without raising an
        /// event; any other action flips the stored flag. For example, Enable while the flag is
        /// false sets it to true and raises the event once. It does not call SetMobileVersion
        /// itself.
        /// </summary>
        public void ToggleMobileVersionAsync(ToggleAction action)
        {
            bool enabled = PlugIn.IsMobileVersionEnabled;
            if (((action == ToggleAction.Enable) && enabled) || ((action == ToggleAction.Disable) && !enabled))
            {
                return;
            }

            enabled = !enabled;
            PlugIn.IsMobileVersionEnabled = enabled;
            MobileVersionStatusChanged?.Invoke(this, new ValueEventArgs<bool>(enabled));
        }

        /// <summary>
        /// A null text context counts as no selection, so the current paragraph is copied instead.
        /// </summary>
        public async Task CopyToClipboardAsync()
        {
            var textContext = await Browser.GetTextContextAsync();
            if (textContext?.SelectedText != null)
            {
                await Browser.CopySelection(textContext.SelectedText);
            }
            else
            {
                await CopyParagraphAsync();
            }
        }

        public void PasteFromClipboard()
        {
            Browser.Paste();
        }

        /// <summary>
        /// Returns null when the hot spot cursor is on no element.
        /// </summary>
        public async Task<HotSpot> GetCurrentHotSpotAsync()
        {
            HtmlElementReference reference = await _hotSpotCursor.GetCurrent();
            return reference == null ? null : await HotSpot.FromElementAsync(Browser, reference);
        }

        /// <summary>
        /// The link source and the JavaScript query both come from the current grid's model.
        /// </summary>
        public Task<IReadOnlyList<HotSpot>> CreateHotSpotsAsync()
        {
            return Browser.CreateHotSpotsAsync(PlugIn.GridViewer.Grid.Model.Grid.WebBrowserLinksSource, PlugIn.GridViewer.Grid.Model.Grid.WebBrowserLinksJavaScriptQuery);
        }

        public void StopSpeaking()
        {
            _chunkSpeaker.Stop();
        }

        /// <summary>
        /// The old position is captured before the move, so OnHotSpotCursorMovedAsync can skip
        /// speech and realignment when the cursor did not actually move.
        /// </summary>
        public async Task MoveElementAsync(CursorDirection direction, UserLanguage language)
        {
            var oldHotSpot = await _hotSpotCursor.GetCurrent();
            await _hotSpotCursor.MoveAsync(direction);
            await OnHotSpotCursorMovedAsync(oldHotSpot, await _hotSpotCursor.GetCurrent(), language);
        }

        public async Task ActivateElementAsync()
        {
            var hotspot = await _hotSpotCursor.GetCurrent();
            await ActivateHotSpotAsync(hotspot);
        }

        /// <summary>
        /// The grid's JavaScript query is passed as the click selector only when the links source
        /// is JavaScriptQuery; otherwise the selector is null.
        /// </summary>
        public async Task ActivateElementAsync(HotSpot hotSpot)
        {
            var model = PlugIn.GridViewer.Grid.Model.Grid;
            await ActivateHotSpotAsync(
                hotSpot.Element,
                model.WebBrowserLinksSource == WebBrowserLinksSource.JavaScriptQuery
                ? model.WebBrowserLinksJavaScriptQuery
                : null);
        }

        /// <summary>
        /// Only moves the hot spot cursor. Unlike MoveElementAsync, it does not speak, move the
        /// chunk cursor or raise HotSpotChanged.
        /// </summary>
        public Task HighlightElementAsync(HotSpot hotSpot)
        {
            return _hotSpotCursor.MoveToAsync(hotSpot.Element);
        }

        public async Task MoveParagraphAsync(CursorDirection direction)
        {
            var oldChunk = await _chunkCursor.GetCurrent();
            await _chunkCursor.MoveAsync(direction);
            await OnChunkCursorMovedAsync(oldChunk, await _chunkCursor.GetCurrent());
        }

        /// <summary>
        /// When speech finishes, the callback either moves forward one paragraph or returns a
        /// completed task. Moving forward does not by itself start speaking the next paragraph.
        /// </summary>
        public async Task SpeakParagraphAsync(UserLanguage language, bool moveToNextParagraph)
        {
            Func<Task> speakingFinishedCallback = moveToNextParagraph
                ? () => MoveParagraphAsync(CursorDirection.Forwards)
                : (Func<Task>)(() => Task.FromResult(true));

            await _chunkSpeaker.SpeakAsync(await _chunkCursor.GetCurrent(), language, speakingFinishedCallback);
        }

        /// <summary>
        /// Returns when there is no current chunk. Otherwise it runs Wordifier over the chunk
        /// before building the speaking context, and copies that context's SpeakableText rather
        /// than markup, so the clipboard gets the text that speech would use.
        /// </summary>
        public async Task CopyParagraphAsync()
        {
            var elementToCopy = await _chunkCursor?.GetCurrent();
            if (elementToCopy == null)
            {
                return;
            }

            await Wordifier.CreateWordsAsync(Browser, elementToCopy);
            var text = (await ChunkSpeakingContext.FromChunkAsync(Browser, elementToCopy)).SpeakableText;
            ServiceContainer.GlobalInstance.GetService<IClipboardService>().SetClipboard(text);
        }

        public Task MoveSentenceAsync(CursorDirection direction) { return Task.CompletedTask; }
        public Task SpeakSentenceAsync(UserLanguage language, bool moveToNextSentence) { return Task.CompletedTask; }

        /// <summary>
        /// The page helper gives document.body an id, so the whole body can be passed to the
        /// speaker as a single element.
        /// </summary>
        public async Task SpeakAllAsync(UserLanguage language)
        {
            await _chunkSpeaker.SpeakAsync(
                await Browser.GetElementReferenceAsync("document.body._grid_ensureId()"),
                language);
        }

        /// <summary>
        /// The word cursor moves within the current chunk passed to it. OnWordCursorMovedAsync then
        /// moves the chunk cursor to follow the word.
        /// </summary>
        public async Task MoveWordAsync(CursorDirection direction)
        {
            var oldWord = await _wordCursor.GetCurrent();
            await _wordCursor.MoveAsync(direction, await _chunkCursor.GetCurrent());
            await OnWordCursorMovedAsync(oldWord, await _wordCursor.GetCurrent());
        }

        public async Task SpeakWordAsync(UserLanguage language)
        {
            await _chunkSpeaker.SpeakAsync(await _wordCursor.GetCurrent(), language);
        }

        /// <summary>
        /// Builds hot spots with the default links source rather than the grid's setting. It stops
        /// when the page has none or when SpatialNavigator finds no item in that direction. If the
        /// cursor is on nothing, oldHotSpot is null and SpatialNavigator chooses the starting item.
        /// </summary>
        public async Task SpatialNavigateAsync(ScreenDirection direction, UserLanguage language)
        {
            IReadOnlyList<HotSpot> hotSpots = await Browser.CreateHotSpotsAsync(default(WebBrowserLinksSource));
            if (!hotSpots.Any())
            {
                return;
            }

            var oldElement = await _hotSpotCursor.GetCurrent();
            HotSpot oldHotSpot = oldElement == null ? null : await HotSpot.FromElementAsync(Browser, oldElement);
            HotSpot nextHotSpot = SpatialNavigator.GetNextItem(hotSpots, oldHotSpot, direction);

            var nextElement = nextHotSpot?.Element;

            if (nextElement == null)
            {
                return;
            }

            await _hotSpotCursor.MoveToAsync(nextElement);
            await OnHotSpotCursorMovedAsync(oldElement, nextElement, language);
            await _hotSpotCursor.MoveToAsync(nextElement);
        }

        /// <summary>
        /// A null element, such as an empty hot spot cursor, is ignored.
        /// </summary>
        private async Task ActivateHotSpotAsync(HtmlElementReference element, string selector = null)
        {
            if (element != null)
            {
                await Browser.ClickElementAsync(element, selector);
            }
        }

        /// <summary>
        /// Does nothing when there is no new chunk or the chunk did not change. Otherwise the hot
        /// spot cursor jumps to the first hot spot in the new chunk, if it has one, and the word
        /// cursor is always reset.
        /// </summary>
        private async Task OnChunkCursorMovedAsync(HtmlElementReference oldChunk, HtmlElementReference newChunk)
        {
            if (newChunk == null)
            {
                return;
            }

            if (newChunk.Equals(oldChunk))
            {
                return;
            }

            if (await Browser.ElementContainsHotSpotAsync(newChunk))
            {
                await _hotSpotCursor.MoveToFirstInChunkAsync(newChunk);
            }

            await _wordCursor.ResetAsync();
        }

        /// <summary>
        /// The chunk cursor follows the new word. The hot spot cursor moves only when the chunk
        /// changed and the new chunk contains a hot spot. The word cursor is not reset here,
        /// because it has just moved.
        /// </summary>
        private async Task OnWordCursorMovedAsync(HtmlElementReference oldWord, HtmlElementReference newWord)
        {
            if (newWord == null)
            {
                return;
            }

            if (newWord.Equals(oldWord))
            {
                return;
            }

            var oldChunk = await _chunkCursor.GetCurrent();
            await _chunkCursor.MoveToChunkContainingAsync(newWord);
            var newChunk = await _chunkCursor.GetCurrent();

            if (newChunk == null)
            {
                return;
            }

            if (!newChunk.Equals(oldChunk) && await Browser.ElementContainsHotSpotAsync(newChunk))
            {
                await _hotSpotCursor.MoveToFirstInChunkAsync(newChunk);
            }
        }

        /// <summary>
        /// If the user has SpeakLinks on, the link's feedback text is spoken. The chunk cursor then
        /// follows the hot spot, and the word cursor is reset only when the chunk changed.
        /// HotSpotChanged is raised last, with a HotSpot built from the new element.
        /// </summary>
        private async Task OnHotSpotCursorMovedAsync(HtmlElementReference oldHotSpot, HtmlElementReference newHotSpot, UserLanguage language)
        {
            if (newHotSpot == null || newHotSpot.Equals(oldHotSpot))
            {
                return;
            }

            if (GridApp.User.Settings.WebBrowserSettings.SpeakLinks)
            {
                _speechService.Speak(await Browser.GetHotSpotAuditoryFeedbackTextAsync(newHotSpot), language);
            }

            var oldChunk = await _chunkCursor.GetCurrent();
            await _chunkCursor.MoveToChunkContainingAsync(newHotSpot);
            var newChunk = await _chunkCursor.GetCurrent();
            if (newChunk != null && !newChunk.Equals(oldChunk))
            {
                await _wordCursor.ResetAsync();
            }

            HotSpotChanged?.Invoke(this, await HotSpot.FromElementAsync(Browser, newHotSpot));
        }

        /// <summary>
        /// The service is looked up again on each call rather than cached.
        /// </summary>
        private IKeyboardLayoutManager GetKeyboardLayoutManager()
        {
            return ServiceContainer.GlobalInstance.GetService<IKeyboardLayoutManager>();
        }

        /// <summary>
        /// Text such as "ab c" parses into four tokens that are all Unicode characters or Space, so
        /// the whole string goes to InsertText. A single character such as "a" has only one token,
        /// so it takes the per-token path and is sent as a Char event. Modifier flags build up
        /// across keyword tokens within this call only.
        /// </summary>
        public void SendKeys(string input, bool batchInput)
        {
            var tokens = new KeyboardInputParser(GetKeyboardLayoutManager()).Parse(input).ToArray();

            // Special case: if it's more than one character and characters have no modifiers, treat it as text entry
            if (tokens.Length > 1 && tokens.All(inputToken => inputToken is UnicodeCharacter || (inputToken as NonUnicodeCharacter)?.VirtualKey == KeyEx.Space))
            {
                Browser.InsertText(input);
                return;
            }

            ModifierKeys modifier = ModifierKeys.None;

            foreach (IInputToken token in tokens)
            {
                var keywordToken = token as KeywordToken;
                if (keywordToken != null)
                {
                    // For keyword tokens, the virtual key code is sent as both the key code and
                    // the native code.
                    var keyboardCharCodeToken = Convert.ToInt32(keywordToken.VirtualKey);

                    // Runs before the event is sent, so a modifier key's own down event already
                    // carries its flag, and a key-up event carries no flags.
                    ProcessModifier(ref modifier, keywordToken);

                    KeyEventType keyType;
                    switch (keywordToken.KeyPressType)
                    {
                        case KeyPressType.KeyDown:
                            keyType = KeyEventType.KeyDown;
                            break;
                        case KeyPressType.KeyUp:
                            keyType = KeyEventType.KeyUp;
                            break;

                        case KeyPressType.Press:
                            var charForKey = GetKeyboardLayoutManager().GetCharacterForKey(
                                new KeyState(keywordToken.VirtualKey, ModifierKeys.None));

                            // A key that maps to a character in the layout without modifiers gets
                            // KeyDownChar. A key whose layout character is empty gets KeyDownUp.
                            keyType = charForKey.Length > 0 
                                ? KeyEventType.KeyDownChar 
                                : KeyEventType.KeyDownUp;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("KeyPressType");
                    }

                    Browser.SendKeyEvent(keyType, keyboardCharCodeToken, keyboardCharCodeToken, modifier);
                    continue;
                }

                var nonUnicodeToken = token as NonUnicodeCharacter;
                if (nonUnicodeToken != null)
                {
                    // The layout lookup uses the token's own modifiers. The event, however,
                    // carries the modifiers built up so far in this call. The native code is the
                    // first character of the lookup, or 0 when the lookup is empty.
                    string characterForKey = GetKeyboardLayoutManager().GetCharacterForKey(new KeyState(nonUnicodeToken.VirtualKey, nonUnicodeToken.ModifierKeys));
                    int nativeCode = 0;
                    if (characterForKey.Length > 0)
                    {
                        nativeCode = (int) characterForKey[0];
                    }

                    Browser.SendKeyEvent(KeyEventType.KeyDownCharUp, (int)nonUnicodeToken.VirtualKey, nativeCode, modifier);
                    continue;
                }

                var unicodeToken = token as UnicodeCharacter;
                if (unicodeToken != null)
                {
                    // Unicode tokens are sent as Char events with key code 0 and the character's
                    // code as the native code.
                    var charCode = Convert.ToInt32(unicodeToken.Character);
                    Browser.SendKeyEvent(KeyEventType.Char, 0, charCode, modifier);
                    continue;
                }
            }
        }

        /// <summary>
        /// A key-up of any keyword token clears every modifier flag, not only the flag for the
        /// released key.
        /// </summary>
        private static void ProcessModifier(ref ModifierKeys modifier, KeywordToken keyWordToken)
        {
            if (keyWordToken.KeyPressType == KeyPressType.KeyUp)
            {
                modifier = ModifierKeys.None;
                return;
            }
            GetModifier(ref modifier, keyWordToken.VirtualKey);
        }

        /// <summary>
        /// ORs in the flag for a Shift, Control, Alt or Windows key and leaves other keys
        /// unchanged. For example, Shift followed by LeftControl gives Shift|Control.
        /// </summary>
        private static void GetModifier(ref ModifierKeys modifier, KeyEx keyEx)
        {
            switch (keyEx)
            {
                case KeyEx.ShiftKey:
                case KeyEx.LeftShift:
                case KeyEx.RightShift:
                    modifier = modifier | ModifierKeys.Shift;
                    break;
                case KeyEx.ControlKey:
                case KeyEx.LeftControl:
                case KeyEx.RightControl:
                    modifier = modifier | ModifierKeys.Control;
                    break;
                case KeyEx.Menu:
                case KeyEx.LeftAlt:
                case KeyEx.RightAlt:
                    modifier = modifier | ModifierKeys.Alt;
                    break;
                case KeyEx.LeftWindows:
                case KeyEx.RightWindows:
                    modifier = modifier | ModifierKeys.Meta;
                    break;
            }
        }

        /// <summary>
        /// The flag is added to _modifierKeys before the event is sent, so a modifier's own down
        /// event includes it.
        /// </summary>
        public void KeyDown(int virtualKeyCode)
        {
            GetModifier(ref _modifierKeys, (KeyEx)virtualKeyCode);
            Browser.SendKeyEvent(KeyEventType.KeyDown, virtualKeyCode, 0, _modifierKeys);
        }

        /// <summary>
        /// Only the released key's flag is cleared. For example, with Shift|Control held, releasing
        /// LeftShift leaves Control, and the KeyUp event reports Control.
        /// </summary>
        public void KeyUp(int virtualKeyCode)
        {
            KeyEx key = (KeyEx)virtualKeyCode;
            switch (key)
            {
                case KeyEx.ShiftKey:
                case KeyEx.LeftShift:
                case KeyEx.RightShift:
                    _modifierKeys &= ~ModifierKeys.Shift;
                    break;
                case KeyEx.ControlKey:
                case KeyEx.LeftControl:
                case KeyEx.RightControl:
                    _modifierKeys &= ~ModifierKeys.Control;
                    break;
                case KeyEx.Menu:
                case KeyEx.LeftAlt:
                case KeyEx.RightAlt:
                    _modifierKeys &= ~ModifierKeys.Alt;
                    break;
                case KeyEx.LeftWindows:
                case KeyEx.RightWindows:
                    _modifierKeys &= ~ModifierKeys.Meta;
                    break;
            }

            Browser.SendKeyEvent(KeyEventType.KeyUp, virtualKeyCode, 0, _modifierKeys);
        }

        /// <summary>
        /// Keys listed among the special-key keywords are sent as KeyDownUp with no character. Any
        /// other key needs a character code; when GetCharCode finds none, nothing is sent.
        /// </summary>
        public void KeyPress(int virtualKeyCode)
        {
            var key = (KeyEx)virtualKeyCode;
            if (!InputKeywords.SpecialKeyKeywords.Any(k => k.Value == key))
            {
                int charCode = 0;
                if (GetCharCode(virtualKeyCode, GetKeyboardLayoutManager(), ref charCode))
                {
                    Browser.SendKeyEvent(KeyEventType.KeyDownCharUp, virtualKeyCode, charCode, _modifierKeys);
                }
            }
            else
            {
                Browser.SendKeyEvent(KeyEventType.KeyDownUp, virtualKeyCode, 0, _modifierKeys);
            }
        }

        /// <summary>
        /// With Control held and Alt not held, the allowed shortcut keys use their own virtual key
        /// code as the char code. For example, Ctrl+C sends (int)KeyEx.C. Every other case uses the
        /// first character of the unmodified layout lookup and returns false when the lookup is
        /// empty. The (byte) cast keeps only the low 8 bits of the code before the lookup.
        /// </summary>
        private bool GetCharCode(int virtualKeyCode, IKeyboardLayoutManager keyboardLayoutManager, ref int charcode)
        {
            if (_modifierKeys.HasFlag(ModifierKeys.Control) && !_modifierKeys.HasFlag(ModifierKeys.Alt) && 
                IsAllowedKeyboardShortcutKeys(virtualKeyCode))
            {
                charcode = virtualKeyCode;
            }
            else
            {
                string charForKey = keyboardLayoutManager
                    .GetCharacterForKey(new KeyState((KeyEx)(byte)virtualKeyCode,
                        ModifierKeys.None));
                
                if (charForKey.Length == 0)
                {
                    return false;
                }

                charcode = Convert.ToInt32(charForKey[0]);
            }

            return true;
        }

        /// <summary>
        /// Allows the letters A to Z, the digits 0 to 9, and the OEM plus and minus keys.
        /// </summary>
        private static bool IsAllowedKeyboardShortcutKeys(int virtualKeyCode)
        {
            switch (virtualKeyCode)
            {
                case (int) KeyEx.A:
                case (int) KeyEx.B:
                case (int) KeyEx.C:
                case (int) KeyEx.D:
                case (int) KeyEx.E:
                case (int) KeyEx.F:
                case (int) KeyEx.G:
                case (int) KeyEx.H:
                case (int) KeyEx.I:
                case (int) KeyEx.J:
                case (int) KeyEx.K:
                case (int) KeyEx.L:
                case (int) KeyEx.M:
                case (int) KeyEx.N:
                case (int) KeyEx.O:
                case (int) KeyEx.P:
                case (int) KeyEx.Q:
                case (int) KeyEx.R:
                case (int) KeyEx.S:
                case (int) KeyEx.T:
                case (int) KeyEx.U:
                case (int) KeyEx.V:
                case (int) KeyEx.W:
                case (int) KeyEx.X:
                case (int) KeyEx.Y:
                case (int) KeyEx.Z:
                case (int) KeyEx.Key0:
                case (int) KeyEx.Key1:
                case (int) KeyEx.Key2:
                case (int) KeyEx.Key3:
                case (int) KeyEx.Key4:
                case (int) KeyEx.Key5:
                case (int) KeyEx.Key6:
                case (int) KeyEx.Key7:
                case (int) KeyEx.Key8:
                case (int) KeyEx.Key9:
                case (int) KeyEx.Oemplus:
                case (int) KeyEx.OemMinus:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Blank or whitespace scripts are ignored, and script failures are not passed on to the
        /// caller.
        /// </summary>
        public async Task ExecuteJavaScript(string script)
        {
            if (string.IsNullOrWhiteSpace(script))
            {
                return;
            }

            try
            {
                await Browser.EvaluateJavaScriptAsync(script);
            }
            catch (JavaScriptExecutionException)
            {
                // The script we've just evaluated often deletes or redirects the page.
                // This throws an exception as the script didn't actually complete in the context in which it was executed.
            }
        }

        public async Task ReadJavaScriptResult(string script, UserLanguage language)
        {
            if (string.IsNullOrWhiteSpace(script))
            {
                return;
            }

            try
            {
                var result = await Browser.EvaluateJavaScriptAsync<string>(script);
                if (result == null)
                {
                    return;
                }

                var escapedCharString = "";
                //Removes ZeroWidthSpace and other invisible speaker breaking charaters which can break the chunk speaking and pausing.
                foreach (char ch in result)
                {
                    if (char.GetUnicodeCategory(ch) != UnicodeCategory.Format)
                    {
                        escapedCharString += ch;
                    }
                }

                _chunkSpeaker.Speak(escapedCharString, language);
            }
            catch (JavaScriptExecutionException)
            {
                // JavaScript may fail if the page context changes while the script is executing.
            }
        }

        /// <summary>
        /// Requires Browser to exist; the container only forwards to the control's own
        /// initialization wait.
        /// </summary>
        public async Task WaitUntilInitialized()
        {
            await Browser.WaitUntilInitializedAsync();
        }
    }
}
