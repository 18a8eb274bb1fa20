/*
 * Live cell that mirrors the browser's page title, favicon, loading flag, security lock and
 * private-mode icon. It subscribes to the plug-in's events through handlers that are removed on
 * disposal, then calls those handlers once with the plug-in's current values so the cell starts in
 * sync. Favicons are downloaded asynchronously. The default world symbol is shown until bytes
 * arrive, and a download is applied only if its URL is still the most recently requested one.
 * Without a plug-in, the cell shows only a translated default title.
 */
using System;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserPageTitleViewModel : LiveCellContentViewModel
    {
        private readonly WebBrowserPlugIn _plugIn;
        private bool _isLoading;
        /// <summary>
        /// Fallback icon shown whenever a URL changes, until a downloaded favicon replaces it.
        /// </summary>
        private readonly ISymbol _defaultFavIcon = (ISymbol)new LibrarySymbol("[GRID3X]world.wmf");
        private ISymbol _favIcon;
        private ISymbol _securityIcon;
        private ISymbol _privateModeIcon;
        /// <summary>
        /// URL of the latest favicon request, guarded by _locker. Replies for any other URL are
        /// dropped.
        /// </summary>
        private string _requested;
        private readonly object _locker = new object();

        /// <summary>
        /// Notifies only on an actual change, so repeated loading events with the same outcome
        /// raise nothing.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value)
                    return;
                _isLoading = value;
                NotifyOfPropertyChange("IsLoading");
            }
        }

        public ISymbol FavIcon
        {
            get => _favIcon;
            private set
            {
                _favIcon = value;
                NotifyOfPropertyChange("FavIcon");
            }
        }

        public ISymbol SecurityIcon
        {
            get => _securityIcon;
            set
            {
                _securityIcon = value;
                NotifyOfPropertyChange("SecurityIcon");
            }
        }

        public ISymbol PrivateModeIcon
        {
            get => _privateModeIcon;
            set
            {
                _privateModeIcon = value;
                NotifyOfPropertyChange("PrivateModeIcon");
            }
        }

        /// <summary>
        /// A null Model passes null content, and the caption view model is still created.
        /// </summary>
        public static LiveCellContentViewModel Create(
          WebBrowserPlugIn plugIn,
          LiveCellFabricationParameters parameters)
        {
            return new WebBrowserPageTitleViewModel(plugIn, parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage);
        }

        /// <summary>
        /// Seeds state before any event fires. Loading is primed as Finished, security as a change
        /// from Insecure to the current state, and the URL as a change from null, which starts a
        /// favicon download.
        /// </summary>
        public WebBrowserPageTitleViewModel(
          WebBrowserPlugIn plugIn,
          CellStyleContentViewModel styleContent,
          ICellCommandsContentViewModel commandsContent,
          CaptionAndImageCellContent content)
          : base("WebBrowser.PageTitle", null, null, styleContent, commandsContent, new WebBrowserPageTitleCaptionAndImageViewModel(content), null)
        {
            _plugIn = plugIn;
            if (_plugIn != null)
            {
                this.AddDisposableEventHandler<EventHandler<TitleChangedEventArgs>>(h => _plugIn.PageTitleChanged += h, h => _plugIn.PageTitleChanged -= h, HandlePageTitleChanged);
                this.AddDisposableEventHandler<EventHandler<LoadingStateChangedEventArgs>>(h => _plugIn.LoadingStateChanged += h, h => _plugIn.LoadingStateChanged -= h, HandleLoadingStateChanged);
                this.AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<SecurityState>>>(h => _plugIn.SecurityStateChanged += h, h => _plugIn.SecurityStateChanged -= h, HandleSecurityStateChanged);
                this.AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<string>>>(h => _plugIn.UrlChanged += h, h => _plugIn.UrlChanged -= h, HandleUrlChanged);
                this.AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<bool>>>(h => _plugIn.PrivateBrowsingStateChanged += h, h => _plugIn.PrivateBrowsingStateChanged -= h, HandlePrivateBrowsingEnabledChanged);
                HandlePageTitleChanged(null, new TitleChangedEventArgs(plugIn.PageTitle));
                HandleLoadingStateChanged(null, new LoadingStateChangedEventArgs(LoadingState.Finished));
                HandleSecurityStateChanged(null, new ValueChangedEventArgs<SecurityState>(SecurityState.Insecure, plugIn.SecurityState));
                HandleUrlChanged(null, new ValueChangedEventArgs<string>(null, plugIn.Url));
            }
            else
                HandlePageTitleChanged(null, new TitleChangedEventArgs(StringTranslator.T("Web page title", "Web Browser")));
            // Set last, so the default icon shows even after the priming calls above.
            FavIcon = _defaultFavIcon;
        }

        private void HandlePrivateBrowsingEnabledChanged(
          object sender,
          ValueChangedEventArgs<bool> e)
        {
            // Private mode shows an icon. Leaving it clears the icon to null.
            PrivateModeIcon = e.NewValue ? (ISymbol)new LibrarySymbol("[GRID3X]private_mode.wmf") : (ISymbol)null;
        }

        private void HandlePageTitleChanged(object sender, TitleChangedEventArgs e)
        {
            ((WebBrowserPageTitleCaptionAndImageViewModel)CaptionAndImageContent).SetCaption(e.Title);
        }

        /// <summary>
        /// Any state other than Finished counts as loading. Each loading change asks for the
        /// favicon of the current URL again.
        /// </summary>
        private void HandleLoadingStateChanged(
          object sender,
          LoadingStateChangedEventArgs e)
        {
            IsLoading = e.State != LoadingState.Finished;
            GetFavIcon(_plugIn.Url);
        }

        /// <summary>
        /// The icon is reset to the default before the new download, so the old site's icon never
        /// lingers.
        /// </summary>
        private void HandleUrlChanged(object sender, ValueChangedEventArgs<string> args)
        {
            FavIcon = _defaultFavIcon;
            GetFavIcon(args.NewValue);
        }

        /// <summary>
        /// Insecure shows no icon, Secure a lock, Broken a crossed-out lock. Any other value
        /// throws.
        /// </summary>
        private void HandleSecurityStateChanged(
          object sender,
          ValueChangedEventArgs<SecurityState> e)
        {
            switch (e.NewValue)
            {
                case SecurityState.Insecure:
                    SecurityIcon = (ISymbol)null;
                    break;
                case SecurityState.Secure:
                    SecurityIcon = (ISymbol)new LibrarySymbol("[GRID3X]lock.wmf");
                    break;
                case SecurityState.Broken:
                    SecurityIcon = (ISymbol)new LibrarySymbol("[GRID3X]lock_off.wmf");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Recording the URL before the empty check means an empty URL also invalidates any
        /// download still in flight.
        /// </summary>
        private void GetFavIcon(string url)
        {
            lock (_locker)
            {
                _requested = url;
                if (string.IsNullOrEmpty(url))
                    return;
                _plugIn.DownloadFavIconAsync(data =>
                {
                    // Compares against the latest request. If A is requested and then B, bytes for
                    // A arriving late are ignored.
                    if (!(url == _requested))
                        return;
                    FavIcon = new DataSymbol(data);
                }, CancellationToken.None);
            }
        }
    }
}
