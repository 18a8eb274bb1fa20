/*
 * Settings page for editing the user's web browser favourites. A synchronising collection mirrors
 * the stored favourites, and Url, Caption and FavIconSymbol pass through to the selected item.
 * Editing Url starts a background favicon lookup, and the picture menu offers a forced lookup or a
 * hand-picked icon. Downloads share one lock, token source and task: starting a new one, or
 * picking an icon, cancels and waits for the previous one, while changing selection only cancels
 * it. On save, empty favourites are removed from the settings.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class WebBrowserFavouritesViewModel : BrowserTabViewModelBase
    {
        #region Fields

        private readonly WebBrowserSettings _settings;

        private WebBrowserFavouriteViewModel _selectedItem;

        /// <summary>
        /// Guards the token source and task pair. DownloadFavIcon holds it while calling
        /// WaitForExistingDownloadTask, which takes it again; this works because a C# lock can be
        /// re-entered on the same thread.
        /// </summary>
        private readonly object _getFavIconLockObject = new object();

        private CancellationTokenSource _getFavIconCancellationTokenSource;

        private Task _getFavIconTask;

        private bool _isDownloadingFavIcon;

        /// <summary>
        /// Picture reference given to downloaded icons. DownloadFavIconAsync counts an icon with
        /// this reference, the star default or no icon as replaceable.
        /// </summary>
        private const string FavIconFilename = ".ico";

        private const string StarPictureReference = "[GRID3X]star.wmf";

        #endregion

        #region Constructors

        public WebBrowserFavouritesViewModel(WebBrowserSettings settings, BrowserWindowViewModelBase parent) : base(parent)
        {
            _settings = settings;
            AddCommand = new RelayCommand(Add);
            RemoveCommand = new RelayCommand(Remove);
            // The type-to-factory map builds one WebBrowserFavouriteViewModel per stored
            // favourite, and the collection is disposed along with this view model.
            Favourites = AddDisposable(new ObservableViewModelSynchronisingCollection<WebBrowserFavouriteViewModel, WebBrowserFavourite>(
                new()
                {
                    {
                        typeof (WebBrowserFavourite), 
                        m => new WebBrowserFavouriteViewModel(m)}
                }, settings.Favourites, true));

            SelectedItem = Favourites.FirstOrDefault();

            // The picture menu reads and writes the selected item's icon through FavIconSymbol. A
            // hand-picked icon first cancels and waits for any running download, so that download
            // cannot later overwrite the choice.
            PictureMenu = AddDisposable(new PictureMenuViewModel(
                parent,
                () => string.Empty,
                () => FavIconSymbol,
                s => { WaitForExistingDownloadTask(); FavIconSymbol = s; }, 
                false,
                StringTranslator.T("Icon", "User Settings"),
                false));

            // Put first in the menu, this entry forces a lookup even when the current icon is one
            // the user picked.
            PictureMenu.MenuItems.Insert(0, AddDisposable(
                new PictureMenuItemViewModel(
                    () => DownloadFavIconAsync(true), 
                    ServiceContainer.GlobalInstance.GetService<IIconLoader>()
                        .LoadSymbol(IconName.Globe),
                    StringTranslator.T("Use Website Icon", "User Settings"))));
        }

        #endregion

        #region Methods

        public override void OnSave()
        {
            // Copied to a list first so the favourites are not modified while the query is still
            // enumerating them.
            var emptyFavourites = _settings.Favourites.Where(f => f.IsEmpty).ToList();

            foreach (var emptyFavourite in emptyFavourites)
            {
                _settings.Favourites.Remove(emptyFavourite);
            }

            base.OnSave();
        }

        private void Add()
        {
            var item = new WebBrowserFavouriteViewModel(new WebBrowserFavourite());
            Favourites.Add(item);
            SelectedItem = item;
            FocusUrl();
        }

        private void Remove()
        {
            // Selection then moves to the first remaining favourite, or to null when none remain.
            // Going through the SelectedItem setter also cancels any running download.
            Favourites.Remove(SelectedItem);

            SelectedItem = Favourites.FirstOrDefault();
        }

        public Action FocusUrlFunction { get; set; }

        private void FocusUrl()
        {
            FocusUrlFunction?.Invoke();
        }

        private void DownloadFavIconAsync(bool force)
        {
            // Unforced calls come from the Url setter. They keep any icon that is neither missing,
            // the star default nor a downloaded one (reference ".ico"). So a picture the user
            // chose survives URL edits, while a downloaded icon is fetched again for the new URL.
            if (!force)
            {
                if (FavIconSymbol != null && FavIconSymbol.PictureReference != StarPictureReference &&
                    FavIconSymbol.PictureReference != FavIconFilename)
                {
                    return; // already downloaded
                }
            }
            // Runs on the thread pool, so the lock wait and URL lookup in DownloadFavIcon do not
            // block the caller.
            Task.Run(DownloadFavIcon);
        }

        private void WaitForExistingDownloadTask()
        {
            lock (_getFavIconLockObject)
            {
                if (_getFavIconCancellationTokenSource != null)
                {
                    _getFavIconCancellationTokenSource.Cancel();
                    try
                    {
                        _getFavIconTask.Wait();
                    }
                    catch (AggregateException)
                    {
                        // the previous download was cancelled
                    }
                }
            }
        }

        private void DownloadFavIcon()
        {
            // Read before locking, so the lookup uses the URL of the item that was selected when
            // this call began.
            var url = Url;
            lock (_getFavIconLockObject)
            {
                // Cancels and waits for the previous download while still holding the lock, so
                // only one download task is tracked at a time.
                WaitForExistingDownloadTask();

                _getFavIconCancellationTokenSource = new CancellationTokenSource();
                var token = _getFavIconCancellationTokenSource.Token;

                _getFavIconTask = Task.Run(async () =>
                {
                    if (token.IsCancellationRequested) return;

                    // Each return below clears the busy flag through this delegate.
                    Action cancel = () => IsDownloadingFavIcon = false;
                    IsDownloadingFavIcon = true;

                    string favIconUrl = null;
                    try
                    {
                        // The URL lookup gets at most 10 seconds. On timeout Wait returns false
                        // and the null check below ends the download. A failed lookup, or a
                        // cancelled token, makes Wait throw, and the catch handles it.
                        Task.Run(() => FavIconDownloader.GetFavIconUrl(url), token)
                            .ContinueWith(t => favIconUrl = t.Result, token).Wait(TimeSpan.FromSeconds(10));
                    }
                    catch
                    {
                        cancel();
                        return;
                    }

                    if (favIconUrl == null)
                    {
                        cancel();
                        return;
                    }

                    var favIcon = await FavIconDownloader.DownloadFavIconAsync(favIconUrl, token);
                    if (favIcon == null)
                    {
                        cancel();
                        return;
                    }

                    // Checked again after the download, because a selection change cancels the
                    // token. Without it, the icon would be applied to the newly selected item.
                    if (token.IsCancellationRequested)
                    {
                        cancel();
                        return;
                    }

                    // Goes through FavIconSymbol, so the icon lands on whichever item is selected
                    // now. It is tagged with the ".ico" reference that later unforced lookups
                    // treat as replaceable.
                    FavIconSymbol = new DataSymbol(favIcon, FavIconFilename);
                    cancel();

                }, token);
            }
        }

        #endregion

        #region Bindings

        public ObservableViewModelSynchronisingCollection<WebBrowserFavouriteViewModel, WebBrowserFavourite> Favourites { get; private set; }

        public override bool CanScroll => false;

        public override string Name => StringTranslator.T("Web favourites", "User Settings");

        public RelayCommand AddCommand { get; private set; }

        public RelayCommand RemoveCommand { get; private set; }

        public WebBrowserFavouriteViewModel SelectedItem 
        { 
            get
            {
                return _selectedItem;
            }
            set
            {
                // Selection change cancels the running download but does not wait for it. The
                // task's own token check stops it from applying its icon to the new item.
                lock (_getFavIconLockObject)
                {
                    if (_getFavIconCancellationTokenSource != null)
                    {
                        _getFavIconCancellationTokenSource.Cancel();
                    }
                }
                IsDownloadingFavIcon = false;
                _selectedItem = value;
                NotifyOfPropertyChange(() => SelectedItem);    
            }
        }

        [DependsOn(nameof(SelectedItem))]
        public bool HasSelectedItem => SelectedItem != null;

        public string UrlLabel => StringTranslator.T("URL", "User Settings");

        [DependsOn(nameof(SelectedItem))]
        public string Url
        {
            get => SelectedItem == null ? string.Empty : SelectedItem.Url;
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.Url = value;
                }

                // Every URL edit starts an unforced lookup, which cancels and waits for any lookup
                // still running for the earlier text.
                DownloadFavIconAsync(false);

                NotifyOfPropertyChange(() => Url);
            }
        }

        public string CaptionLabel => StringTranslator.T("Label", "User Settings");

        [DependsOn(nameof(SelectedItem))]
        public string Caption
        {
            get => SelectedItem == null ? string.Empty : SelectedItem.Caption;
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.Caption = value;
                }
                NotifyOfPropertyChange(() => Caption);
            }
        }

        [DependsOn(nameof(SelectedItem))]
        public ISymbol FavIconSymbol
        {
            get => SelectedItem == null ? null : SelectedItem.FavIconSymbol;
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.SetFavIcon(value);
                }

                NotifyOfPropertyChange(() => FavIconSymbol);

            }
        }

        public bool IsDownloadingFavIcon
        {
            get => _isDownloadingFavIcon;
            set
            {
                _isDownloadingFavIcon = value;
                NotifyOfPropertyChange(() => IsDownloadingFavIcon);
            }
        }

        public PictureMenuViewModel PictureMenu { get; }

        #endregion
    }
}
