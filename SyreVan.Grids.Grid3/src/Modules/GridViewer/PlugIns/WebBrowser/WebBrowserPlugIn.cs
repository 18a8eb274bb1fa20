/*
 * Connects a grid viewer plug-in to an embedded web browser container and mirrors the browser's
 * URL, title, security, loading, reading-mode and mobile-version changes into its own properties,
 * events and grid indicators. A container is attached through SetWebBrowserContainerAsync, which
 * swaps event subscriptions under a shared lock. Once the browser has initialized, it runs any
 * commands that InvokeAction queued while no browser could execute them. The favourite methods
 * build a favourite from the current URL and title, remove an existing entry with the same URL,
 * insert the new one into the favourites auto content source, and then download its favicon on the
 * UI thread. Link cells are fed from browser hot spots through LastInSynchronousQueue instances,
 * and cell highlighting sends element highlights back to the browser through a second queue.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using SyreVan.ComponentModel;
    using SyreVan.Services;
    using SyreVan.Grids.Input.Indicators;
    using Grid3.Framework.Threading;
    using Modules.GridViewer.ViewModels;
    using Modules.GridViewer.ViewModels.CellContentViewModels;
    using Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
    using Modules.GridViewer.PlugIns.Framework;
    using Modules.GridViewer.PlugIns.Framework.Workspace;
    using Modules.GridViewer.PlugIns.AutoContent;
    using Storage.Grid3.Grids;
    using Storage.Grid3.Common;
    using Storage.Grid3.UserSettings;
    using Storage.PlugIns.WebBrowser;
    using Storage.PlugIns.Prediction;
    using Graphics;
    using Grid3;
    using EventHandling;

    /// <summary>
    /// Extends the send-keys plug-in. Its workspace content is the browser workspace built in
    /// CreateWorkspaceContent, and the container setter casts to that type.
    /// </summary>
    public class WebBrowserPlugIn : SendKeysPlugIn
    {
        /// <summary>
        /// Guards the container swap, the queued-action list and InvokeAction. A command is
        /// therefore either run on a ready browser or queued before the queue is drained.
        /// ExecuteQueuedActions holds this lock on a pool thread for the whole drain.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Receives the async hot-spot refresh delegates that OnHotSpotsAvailable enqueues. The
        /// constructor string is the message given to the queue for failed refreshes.
        /// </summary>
        private readonly LastInSynchronousQueue<RefreshHotspotsArgs> _hotspotListRefresher;
        internal event EventHandler<TitleChangedEventArgs> PageTitleChanged;
        internal event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        internal event EventHandler<ValueChangedEventArgs<string>> UrlChanged;
        internal event EventHandler<ValueChangedEventArgs<SecurityState>> SecurityStateChanged;
        internal event EventHandler<ValueChangedEventArgs<bool>> PrivateBrowsingStateChanged;
        /// <summary>
        /// Holds actions that InvokeAction could not run yet, because no container was attached or
        /// it could not execute commands. ExecuteQueuedActions passes each one the container
        /// current at drain time, then clears the list.
        /// </summary>
        private readonly List<Action<WebBrowserContainer>> _postInitializationQueuedActions = new List<Action<WebBrowserContainer>>();

        private WebBrowserContainer _webBrowserContainer;
        /// <summary>
        /// Read the token before OnDispose runs, because the source is canceled and disposed there.
        /// </summary>
        internal CancellationToken CancellationToken => _cancellationTokenSource.Token;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Stays Insecure until the browser reports a state through OnSecurityStateChanged.
        /// </summary>
        private SecurityState _securityState = SecurityState.Insecure;
        private string _url;
        private string _pageTitle;
        private bool _isPrivateBrowsingEnabled;
        private bool _isMobileVersionEnabled;
        private readonly LastInSynchronousQueue<HotSpot> _hotspotHighlightRefresher;

        /// <summary>
        /// The saved state is applied before the queues exist and before any container is attached.
        /// Setters that forward to the container, such as IsMobileVersionEnabled, therefore only
        /// store their value at this point.
        /// </summary>
        public WebBrowserPlugIn(WebBrowserPlugInDefinition definition, GridViewer gridViewer, WebBrowserPlugInState plugInState) : base(definition, gridViewer)
        {
            // Configure self
            plugInState?.ApplyTo(this);

            // Create members
            _hotspotListRefresher = new LastInSynchronousQueue<RefreshHotspotsArgs>("Failed to refresh hotspots");
            _hotspotHighlightRefresher = new LastInSynchronousQueue<HotSpot>("Failed to highlight browser element");
        }

        public WebBrowserContainer WebBrowserContainer
        {
            get => _webBrowserContainer;
            // Under the lock, detaches all eight handlers from the old container and clears the
            // workspace content's reference. It then stores the new container and attaches the
            // same handlers, so events from a replaced container no longer reach this plug-in.
            private set
            {
                lock (_lockObject)
                {
                    if (_webBrowserContainer != null)
                    {
                        _webBrowserContainer.HotSpotsAvailable -= OnHotSpotsAvailable;
                        _webBrowserContainer.HotSpotChanged -= OnHotSpotChanged;
                        _webBrowserContainer.LoadingStateChanged -= OnLoadingStateChanged;
                        _webBrowserContainer.SecurityStateChanged -= OnSecurityStateChanged;
                        _webBrowserContainer.DocumentTitleChanged -= HandleBrowserPageTitleChanged;
                        _webBrowserContainer.UrlChanged -= HandleBrowserUrlChanged;
                        _webBrowserContainer.ReadingModeStatusChanged -= HandleBrowserReadingModeStatusChanged;
                        _webBrowserContainer.MobileVersionStatusChanged -= HandleMobileVersionModeStatusChanged;
                        ((WebBrowserWorkspaceContent)WorkspaceContent).WebBrowserContainer = null;
                    }

                    _webBrowserContainer = value;

                    if (_webBrowserContainer != null)
                    {
                        _webBrowserContainer.HotSpotsAvailable += OnHotSpotsAvailable;
                        _webBrowserContainer.HotSpotChanged += OnHotSpotChanged;
                        _webBrowserContainer.LoadingStateChanged += OnLoadingStateChanged;
                        _webBrowserContainer.SecurityStateChanged += OnSecurityStateChanged;
                        _webBrowserContainer.DocumentTitleChanged += HandleBrowserPageTitleChanged;
                        _webBrowserContainer.UrlChanged += HandleBrowserUrlChanged;
                        _webBrowserContainer.ReadingModeStatusChanged += HandleBrowserReadingModeStatusChanged;
                        _webBrowserContainer.MobileVersionStatusChanged += HandleMobileVersionModeStatusChanged;
                        ((WebBrowserWorkspaceContent)WorkspaceContent).WebBrowserContainer = _webBrowserContainer;
                    }
                }
            }
        }

        /// <summary>
        /// With null, this only detaches the current container and leaves any queued actions in
        /// place. Otherwise it waits for the browser to initialize and then drains the queue, so
        /// actions queued before attachment run against this container.
        /// </summary>
        public async Task SetWebBrowserContainerAsync(WebBrowserContainer webBrowserContainer)
        {
            WebBrowserContainer = webBrowserContainer;

            if (_webBrowserContainer == null)
            {
                return;
            }

            await _webBrowserContainer.WaitUntilInitialized();
            await ExecuteQueuedActions();
        }

        /// <summary>
        /// Runs on a thread-pool task while holding the lock, so InvokeAction calls made meanwhile
        /// block until the drain finishes. A failing action is logged and the remaining ones still
        /// run. The list is cleared only after every action has been tried.
        /// </summary>
        private Task ExecuteQueuedActions()
        {
            return Task.Run(() =>
            {
                lock (_lockObject)
                {
                    foreach (var action in _postInitializationQueuedActions)
                    {
                        try
                        {
                            action(obj: _webBrowserContainer);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error($"Failed to run queued browser action with exception: {e}");
                        }
                    }

                    _postInitializationQueuedActions.Clear();
                }
            });
        }

        internal void StoreAttachment(string fullPath)
        {
            WebBrowserContainer?.StoreAttachment(fullPath: fullPath);
        }

        /// <summary>
        /// UrlChanged fires only when the new value differs by ordinary string equality. Setting
        /// the same URL twice raises the event once.
        /// </summary>
        public string Url
        {
            get => _url;
            set
            {
                if (_url == value)
                {
                    return;
                }

                var curr = _url;
                _url = value;

                UrlChanged?.Invoke(sender: this, e: new ValueChangedEventArgs<string>(oldValue: curr, newValue: value));
            }
        }
        /// <summary>
        /// Does nothing when no container is attached. Otherwise the download and the callback
        /// belong to the browser.
        /// </summary>
        internal void DownloadFavIconAsync(Action<byte[]> onDownloaded, CancellationToken cancellationToken) =>
            _webBrowserContainer?.Browser.DownloadFavIconAsync(onDownloaded: onDownloaded, cancellationToken: cancellationToken);

        public string PageTitle
        {
            get
            {
                // A null or empty title falls back to Url, so an untitled page reports its address
                // both here and as a favourite's caption.
                return !string.IsNullOrEmpty(_pageTitle) ? _pageTitle : Url;
            }
            set
            {
                if (_pageTitle == value)
                {
                    return;
                }

                var curr = _pageTitle;
                _pageTitle = value;
                // The event carries the getter's result rather than the raw value. Clearing the
                // title therefore reports the URL as the new title.
                PageTitleChanged?.Invoke(sender: this, e: new TitleChangedEventArgs(title: PageTitle));
            }
        }

        public SecurityState SecurityState
        {
            get => _securityState;
            set
            {
                if (_securityState == value)
                {
                    return;
                }

                var curr = _securityState;
                _securityState = value;
                // The event fires only on a real change and carries both the old and the new
                // state.
                SecurityStateChanged?.Invoke(sender: this, e: new ValueChangedEventArgs<SecurityState>(oldValue: curr, newValue: value));
            }
        }

        public bool IsPrivateBrowsingEnabled
        {
            get => _isPrivateBrowsingEnabled;
            set
            {
                // The event fires on every assignment, even with an unchanged value, and before
                // the field is written. Handlers that read the property still see the old value.
                // Afterwards the container recreates its browser with the new setting.
                PrivateBrowsingStateChanged?.Invoke(sender: this, e: new ValueChangedEventArgs<bool>(oldValue: _isPrivateBrowsingEnabled, newValue: value));

                _isPrivateBrowsingEnabled = value;
                _webBrowserContainer?.RecreateBrowser(_isPrivateBrowsingEnabled);
            }
        }

        public bool IsMobileVersionEnabled
        {
            get => _isMobileVersionEnabled;
            set
            {
                // No event is raised here. The mobile-version indicator follows the container's
                // MobileVersionStatusChanged event instead.
                _isMobileVersionEnabled = value;
                _webBrowserContainer?.SetMobileVersion(_isMobileVersionEnabled);
            }
        }

        /// <summary>
        /// The type returned here must match the cast in the WebBrowserContainer setter.
        /// </summary>
        protected override SendKeysWorkspaceContent CreateWorkspaceContent()
        {
            return new WebBrowserWorkspaceContent(computerControl: _computerControl, gridViewer: GridViewer);
        }

        /// <summary>
        /// Silently ignored when no container is attached; the URL is not queued.
        /// </summary>
        internal void NavigateTo(string url)
        {
            if (WebBrowserContainer == null)
            {
                return;
            }

            WebBrowserContainer.NavigateUrl(url);
        }

        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // The reading-mode indicator is reset to Released before the event is forwarded. It
            // then stays released after each completed load until the browser reports reading mode
            // again.
            if (e.State == LoadingState.Finished)
            {
                SetReadingModeIndicatorStatus(readingModeEnabled: false);
            }

            LoadingStateChanged?.Invoke(sender: this, e: e);
        }

        /// <summary>
        /// Routes through the property setter, so the plug-in's own SecurityStateChanged fires only
        /// on a real change and names this plug-in as sender.
        /// </summary>
        private void OnSecurityStateChanged(object sender, SecurityStateChangedEventArgs e)
        {
            SecurityState = e.SecurityState;
        }

        private void HandleBrowserPageTitleChanged(object sender, TitleChangedEventArgs e)
        {
            PageTitle = e.Title;
        }

        /// <summary>
        /// Going through the Url setter drops repeated reports of the same address.
        /// </summary>
        private void HandleBrowserUrlChanged(object sender, ValueEventArgs<string> e)
        {
            Url = e.Value;
        }

        private void HandleBrowserReadingModeStatusChanged(object sender, ValueEventArgs<bool> e)
        {
            SetReadingModeIndicatorStatus(readingModeEnabled: e.Value);
        }

        private void HandleMobileVersionModeStatusChanged(object sender, ValueEventArgs<bool> e)
        {
            SetMobileVersionIndicatorStatus(mobileVersionEnabled: e.Value);
        }

        protected override IWorkspacePlugInState CreatePlugInState()
        {
            return new WebBrowserPlugInState();
        }

        /// <summary>
        /// The cast holds only if the source registered under this key was made by the favourites
        /// branch of CreateAutoContentSource.
        /// </summary>
        private InternetFavouritesAutoContentSource GetFavouritesAutoContentSource()
        {
            return (InternetFavouritesAutoContentSource)GetAutoContentSource("WebBrowser.Favourites");
        }

        /// <summary>
        /// Any unknown type throws. For links, the source is seeded with a hot-spot snapshot taken
        /// by blocking on the container's task. With no container, the snapshot is null.
        /// </summary>
        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            switch (autoContentType)
            {
                case "WebBrowser.Favourites":
                    return new InternetFavouritesAutoContentSource(gridViewer: GridViewer);	
                case "WebBrowser.Links":
                    return new InternetLinksAutoContentSource(_webBrowserContainer?.CreateHotSpotsAsync().Result);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Switches delete mode through the helper and then raises a change on the favourites
        /// source with arguments false and true.
        /// </summary>
        internal void ToggleDeleteInternetFavourite(ToggleAction toggleAction)
        {
            IndicatorCommandHelper.ToggleDelete(toggleAction, GridViewer,
                InternetFavouritesAutoContentSource.CreateToggleInsertIndicatorStateKey(),
                InsertFavouriteAutoContentCommandDefinition.Instance,
                DeleteInternetFavouriteToggleCommandDefinition.Instance,
                DeleteFavouriteAutoContentCommandDefinition.Instance);

            // Notify of change
            GetFavouritesAutoContentSource().RaiseAutoContentChanged(false, true);
        }

        /// <summary>
        /// Does nothing when there is no current URL. For page-index and end placements, a
        /// favourite with the same URL is removed first so the URL appears once, and the new cell
        /// goes to OnAfterAddedFavourite. The current-insert-index case only switches insert mode
        /// through the helper and raises a change.
        /// </summary>
        internal void ToggleInsertInternetFavourite(ToggleAction toggleAction, AddToAutoContentLocation location, int index)
        {
            var favourite = CreateFavourite();
            if (favourite == null)
            {
                return;
            }

            switch (location)
            {
                case AddToAutoContentLocation.AddToCurrentInsertIndex:
                    IndicatorCommandHelper.ToggleInsert(toggleAction, GridViewer, 
                        InternetFavouritesAutoContentSource.CreateToggleInsertIndicatorStateKey(),
                        InsertFavouriteAutoContentCommandDefinition.Instance,
                        DeleteInternetFavouriteToggleCommandDefinition.Instance,
                        DeleteFavouriteAutoContentCommandDefinition.Instance);

                    // Notify of change
                    GetFavouritesAutoContentSource().RaiseAutoContentChanged(false, true);
                    break;
                case AddToAutoContentLocation.AddToPageIndex:
                    // Example: with favourites "a.com" and "B.com" and a current URL of "b.com",
                    // the match is at index 1, which is removed before the add.
                    var favouriteIndex = GetFavouriteItemIndex(url: favourite.Url);
                    if (favouriteIndex != null)
                    {
                        GetFavouritesAutoContentSource().RemoveFavouriteAt(index: favouriteIndex.Value); // Existing index will be handled by this method
                    }

                    // Insert the favourite and notify of change
                    var newCellIndex = GetFavouritesAutoContentSource().AddFavouriteAtPageRelativeIndex(pageRelativeIndex: index, favourite: favourite);
                    OnAfterAddedFavourite(cell: newCellIndex);
                    break;
                case AddToAutoContentLocation.AddToEnd:
                    var existingFavouriteIndex = GetFavouriteItemIndex(url: favourite.Url);
                    if (existingFavouriteIndex != null)
                    {
                        GetFavouritesAutoContentSource().RemoveFavouriteAt(index: existingFavouriteIndex.Value); // Existing index will be handled by this method
                    }

                    // Insert favourite and notify of change
                    var newCellInsertIndex = GetFavouritesAutoContentSource().AddFavouriteAtEnd(favourite: favourite);
                    OnAfterAddedFavourite(cell: newCellInsertIndex);
                    break;
                default: 
                    throw new ArgumentOutOfRangeException(nameof(location));
            }
        }

        /// <summary>
        /// Positions are counted over every item GetItems returns, after casting each to
        /// InternetFavouriteCellContent, so an item of another type makes the cast throw. Null URLs
        /// are skipped, case is ignored, and the first match or null is returned.
        /// </summary>
        private int? GetFavouriteItemIndex(string url)
        {
            var indexes = GetFavouritesAutoContentSource().GetItems(out _).Cast<InternetFavouriteCellContent>().Select((c, index) => 
                new { Index = index, Url = c.Favourite.Url }).Where(f => f.Url != null && f.Url.Equals(value: url, comparisonType: StringComparison.OrdinalIgnoreCase)).Select(f => f.Index).ToList();
            return indexes.Any() == false ? (int?)null : indexes.First();
        }

        /// <summary>
        /// Deletes at the given index and saves for the current user with true. The favicon
        /// callback in OnAfterAddedFavourite passes false instead.
        /// </summary>
        internal void DeleteInternetFavourite(GridViewer gridViewer, int index)
        {
            // Notify indicators about pending action
            IndicatorCommandHelper.Delete(gridViewer, DeleteInternetFavouriteToggleCommandDefinition.Instance, DeleteFavouriteAutoContentCommandDefinition.Instance);

            // Delete favourite and notify of change
            GetFavouritesAutoContentSource().RemoveFavouriteAt(index);
            GetFavouritesAutoContentSource().OnFavouritesChanged(GridApp.User, true);
        }

        /// <summary>
        /// The helper is notified before the URL check, so the insert is announced even when the
        /// page has no URL and nothing is added. Otherwise a same-URL favourite is removed and the
        /// new one is inserted at the given index.
        /// </summary>
        internal void InsertInternetFavourite(GridViewer gridViewer, int index)
        {
            // Notify indicators about pending action
            IndicatorCommandHelper.Insert(gridViewer, 
                InternetFavouritesAutoContentSource.CreateToggleInsertIndicatorStateKey(), InsertFavouriteAutoContentCommandDefinition.Instance);

            // Create favourite
            var favourite = CreateFavourite();
            if (favourite == null)
            {
                return;
            }

            var existingFavouriteIndex = GetFavouriteItemIndex(url: favourite.Url);
            if (existingFavouriteIndex != null)
            {
                GetFavouritesAutoContentSource().RemoveFavouriteAt(index: existingFavouriteIndex.Value); // Existing favourite will be handled by this method
            }

            // Insert favourite and notify of change
            var cellContent = GetFavouritesAutoContentSource().InsertFavouriteAt(index, favourite);
            OnAfterAddedFavourite(cell: cellContent);
        }

        /// <summary>
        /// Returns null without a URL. The caption comes from PageTitle, which equals the URL when
        /// the title is empty.
        /// </summary>
        private WebBrowserFavourite CreateFavourite()
        {
            if (string.IsNullOrEmpty(Url))
            {
                return null;
            }

            return new WebBrowserFavourite
            {
                Caption = PageTitle,
                Url = Url
            };
        }

        /// <param name="cell">A cell is null if it has been replaced</param>
        private void OnAfterAddedFavourite(InternetFavouriteCellContent cell)
        {
            // A null cell means the favourite replaced an existing one, so neither saving nor a
            // favicon download happens.
            if (cell == null)
            {
                return;
            }

            GetFavouritesAutoContentSource().OnFavouritesChanged(GridApp.User, true);

            // Load favicon for favourite, and save it to settings
            if (WebBrowserContainer != null)
            {
                // The download is started on the UI thread. When it completes, the icon is set on
                // the cell and the favourites are saved again with false. It uses
                // CancellationToken.None, so disposing the plug-in does not cancel it.
                ServiceContainer.GlobalInstance.GetService<Threading.IDispatcher>().InvokeOnUIThread(() =>
                {
                    WebBrowserContainer.Browser.DownloadFavIconAsync(onDownloaded: data =>
                    {
                        cell.SetFavIcon(data: data);
                        GetFavouritesAutoContentSource().OnFavouritesChanged(GridApp.User, false);
                    }, cancellationToken: CancellationToken.None);
                }, false);
            }
        }

        /// <summary>
        /// Without a links paginator on the grid, the links sources are emptied at once. Otherwise
        /// a fetch is enqueued. In both cases e.Value is passed through as moveToFirstPage.
        /// </summary>
        private void OnHotSpotsAvailable(object sender, ValueEventArgs<bool> e)
        {
            // Clear links if there is no paginator attached
            if (GetLinksAutoContentPaginator() == null)
            {
                UpdateLinks(hotSpots: new List<HotSpot>(), moveToFirstPage: e.Value);
                return;
            }

            // Refresh hotspots and update links
            _hotspotListRefresher.Enqueue(() => RefreshHotspotsAsync(args: e.Value));
        }

        /// <summary>
        /// Reads the container at the time it runs, not when it was enqueued, then hands the same
        /// list to every links source.
        /// </summary>
        private async Task RefreshHotspotsAsync(bool args)
        {
            var hotspots = await _webBrowserContainer.CreateHotSpotsAsync();
            UpdateLinks(hotSpots: hotspots, moveToFirstPage: args);
        }

        /// <summary>
        /// Only links sources already created are updated. A source created later starts from the
        /// snapshot taken in CreateAutoContentSource.
        /// </summary>
        private void UpdateLinks(IReadOnlyList<HotSpot> hotSpots, bool moveToFirstPage)
        {
            foreach (var autoContentSource in _autoContentSources.Values.OfType<InternetLinksAutoContentSource>())
            {
                autoContentSource.UpdateLinks(hotSpots: hotSpots, moveToFirstPage: moveToFirstPage);
            }
        }

        /// <summary>
        /// Wraps the move-to-first-page flag and serves as the refresher's type argument. The
        /// refresh path itself passes the flag as a plain bool.
        /// </summary>
        public class RefreshHotspotsArgs
        {
            public bool MoveToFirstPage { get; }

            public RefreshHotspotsArgs(bool moveToFirstPage)
            {
                MoveToFirstPage = moveToFirstPage;
            }
        }

        /// <summary>
        /// Runs after base handling. When a container and a links paginator exist and no link cell
        /// matches the new grid's configured links source, a refresh is forced with moveToFirstPage
        /// true. The current hot spot is then fetched so the paginator can jump to its page.
        /// </summary>
        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            base.OnGridChanged(gridChangedEventArgs: gridChangedEventArgs);

            // Update content
            if (_webBrowserContainer != null)
            {
                var linkPaginator = GetLinksAutoContentPaginator();
                if (linkPaginator != null)
                {
                    if (ShouldPopulateAutoContentCells(paginator: linkPaginator))
                    {
                        OnHotSpotsAvailable(sender: this, e: new ValueEventArgs<bool>(value: true));
                        // Blocks on Result until the lookup finishes. The catch turns any failure
                        // into null, which OnHotSpotChanged ignores.
                        var hotSpot = Task.Run(async () =>
                        {
                            try
                            {
                                return await _webBrowserContainer.GetCurrentHotSpotAsync();
                            }
                            catch
                            {
                                return null;
                            }
                        }).Result;
                        OnHotSpotChanged(sender: this, e: hotSpot);
                    }
                }
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a cell matches in two cases: its selector
        /// equals the grid's query while the grid uses Selector, or its selector is null while the
        /// grid uses Automatic. The result is true only when no cell matches, for example on an
        /// empty page or with cells built from another query.
        /// </summary>
        private bool ShouldPopulateAutoContentCells(AutoContentPaginator paginator)
        {
            return paginator.Source.GetItems(out _)
                .OfType<InternetLinkCellContent>().Any(predicate: x =>
                    x.Element.Selector == GridViewer.Grid.Model.Grid.WebBrowserLinksJavaScriptQuery &&
                    GridViewer.Grid.Model.Grid.WebBrowserLinksSource == WebBrowserLinksSource.Selector ||
                    x.Element.Selector == null &&
                    GridViewer.Grid.Model.Grid.WebBrowserLinksSource == WebBrowserLinksSource.Automatic) == false;
        }

        /// <summary>
        /// For each links source, finds the cell whose element equals the hot spot and moves the
        /// paginator to that cell's page. With several sources, the moves happen in source order.
        /// </summary>
        private void OnHotSpotChanged(object sender, HotSpot e)
        {
            if (e == null)
            {
                return;
            }

            var linkPaginator = GetLinksAutoContentPaginator();
            if (linkPaginator != null)
            {
                foreach (var autoContentSource in _autoContentSources.Values.OfType<InternetLinksAutoContentSource>())
                {
                    var currentLink = autoContentSource.TypedItems.FirstOrDefault(predicate: x =>
                        x.Element.Equals(obj: e));

                    if (currentLink != null)
                    {
                        linkPaginator.GoToPageContainingCell(currentLink);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first paginator on the grid with the links type, or null when the grid has
        /// none.
        /// </summary>
        private AutoContentPaginator GetLinksAutoContentPaginator()
        {
            return GridViewer.Grid.AutoContentPaginators.FirstOrDefault(predicate: x => x.AutoContentType == "WebBrowser.Links");
        }

        /// <summary>
        /// Only auto-content cells holding a link react. The enqueued delegate reads
        /// WebBrowserContainer when it runs, not now.
        /// </summary>
        public override void OnCellHighlighted(CellViewModelBase cellViewModel)
        {
            if (!(cellViewModel.Content.CaptionAndImageContent is CellAutoContentCaptionAndImageContentViewModel autoContent))
                return;
            if (!(autoContent.Content is InternetLinkCellContent internetLinkContent))
                return;
            _hotspotHighlightRefresher.Enqueue(() => WebBrowserContainer.HighlightElementAsync(internetLinkContent.Element));
        }

        private void SetReadingModeIndicatorStatus(bool readingModeEnabled)
        {
            GridViewer.SetIndicatorStatus(ReadingModeToggleCommandDefinition.Instance, 
                readingModeEnabled ? IndicatorStatus.Toggled : IndicatorStatus.Released, null);
        }

        private void SetMobileVersionIndicatorStatus(bool mobileVersionEnabled)
        {
            GridViewer.SetIndicatorStatus(MobileVersionToggleCommandDefinition.Instance,
                mobileVersionEnabled ? IndicatorStatus.Toggled : IndicatorStatus.Released, null);
        }

        public void InvokeAction(Command command, Action<Command, WebBrowserContainer> action)
        {
            lock (_lockObject)
            {
                var currentBrowser = WebBrowserContainer;
                // IsCompletedSuccessfully is true only when initialization has already run to
                // completion, so this check never waits on initialization itself.
                if (currentBrowser != null && !currentBrowser.CanExecuteCommands && currentBrowser.WaitUntilInitialized().IsCompletedSuccessfully)
                {
                    lock (currentBrowser) { } // an initialised browser refreshing its hot spots takes the command once that is done
                }
                if (currentBrowser != null && currentBrowser.CanExecuteCommands)
                {
                    action(arg1: command, arg2: currentBrowser); // Run the action immediately
                    return;
                }

                // A browser still unable to execute commands after the wait also lands here. Its
                // action then waits for the next drain after SetWebBrowserContainerAsync.
                if (currentBrowser == null || !currentBrowser.CanExecuteCommands)
                {
                    _postInitializationQueuedActions.Add(item: wb => action(arg1: command, arg2: wb));    
                }
            }
        }

        /// <summary>
        /// Cancels the token before disposing the container.
        /// </summary>
        protected override void OnDispose()
        {
            // Cancel the cancellation token source
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();

            // Dispose any current web browser
            if (WebBrowserContainer != null)
            {
                WebBrowserContainer.Dispose();
                // Going through the setter detaches every handler and clears the workspace
                // content's reference.
                WebBrowserContainer = null;
            }

            // Dispose self
            base.OnDispose();
        }

        /// <summary>
        /// Builds the resource name from the namespace prefix, ".Scripts.", the script name and
        /// ".js", so "links" maps to "...WebBrowser.Scripts.links.js". The lookup is
        /// case-sensitive. When no such resource exists, GetManifestResourceStream returns null and
        /// the StreamReader constructor throws.
        /// </summary>
        public static string LoadScript(string script)
        {
            using (var resourceStream = typeof(WebBrowserPlugIn).GetTypeInfo().Assembly.GetManifestResourceStream($"SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Scripts.{script}.js"))
            using (var reader = new StreamReader(resourceStream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
