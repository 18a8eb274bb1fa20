/*
 * View model for one grid set entry in the explorer. It reads the grid set's settings from an
 * archive folder, using a factory delegate chosen by the constructor, and exposes a thumbnail, a
 * background colour, a name language and a sync state. The sync state comes from the settings'
 * file-format version and, when enabled, from the Dropbox manager. Import placeholders are marked
 * by setting ThumbnailOverride or BackgroundColourOverride; while either is set, Load skips
 * reading unless asked to, renames are ignored and activation does nothing. Activating the item
 * opens it as the current grid set, and a static event lets only one open run at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Automation;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;

using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.ComponentModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
    public class GridSetItemViewModel : GridExplorerItemTargetViewModel, ISynchronisingViewModel<GridSetItem>, IAutomationIdProvider
    {
        /// <summary>
        /// Produces the archive folder that each Load reads. The name-based constructor opens the
        /// user's grid set read-only; the folder constructor hands back the same given folder every
        /// time.
        /// </summary>
        private readonly Func<IArchiveFolder> _getFolder;
        /// <summary>
        /// Decides whether Load releases the folder after reading. It is false only when the caller
        /// of the folder constructor asked to leave the folder open.
        /// </summary>
        private readonly bool _shouldDisposeFolder;

        /// <summary>
        /// Set only when sync status is shown; while null, SyncState reports Unknown unless the
        /// grid set is outdated.
        /// </summary>
        private readonly DropboxManager _dropbox;

        private bool _isOpening;
        private ISymbol _thumbnailOverride;
        private ISymbol _thumbnail;
        private Color? _backgroundColourOverride;

        public GridSetItem Model { get; }
        public override ExplorerItem ExplorerItem => Model;

        public GridSetSettings GridSetSettings { get; private set; }
        /// <summary>
        /// Starts at 100 and changes only when a caller sets LoadProgress.
        /// </summary>
        private double _loadProgress = 100.0;

        public GridSetItemViewModel(GridSetItem gridSetItem)
            : this(gridSetItem, false, null)
        {
        }

        public GridSetItemViewModel(GridSetItem gridSetItem, bool showSyncStatus, ICommand deleteCommand)
            : base(deleteCommand)
        {
            Model = gridSetItem;
            // The lambda reads Model when it is called, so each Load opens a fresh read-only
            // archive for the item's name.
            _getFolder = () => GridApp.UserGridSets.OpenGridSetArchive(Model.Name, ArchiveMode.ReadOnly);
            _shouldDisposeFolder = true;

            // No override is set yet at construction, so IsImporting is false and the folder is
            // read straight away.
            Load(false);

            if (showSyncStatus)
            {
                _dropbox = GridApp.DropboxManager;
                // Each subscription is registered with its matching unsubscribe lambda. Both
                // handlers only raise a change on SyncState, so bindings query the Dropbox manager
                // again.
                AddDisposableEventHandler(e => _dropbox.Restarting += e, e => _dropbox.Restarting -= e, OnDropboxRestarting);
                AddDisposableEventHandler<EventHandler<FileEventArgs>>(e => _dropbox.RemoteFileEvent += e, e => _dropbox.RemoteFileEvent -= e, OnRemoteFileEvent);
            }
        }

        /// <summary>
        /// Wraps a folder that is already open and takes the item name from it. There is no delete
        /// command and no Dropbox tracking, so SyncState is Unknown unless the set is outdated.
        /// </summary>
        public GridSetItemViewModel(IArchiveFolder folder, bool leaveArchiveFolderOpen)
        {
            Model = new GridSetItem(folder.Name);
            _getFolder = () => folder;
            _shouldDisposeFolder = !leaveArchiveFolderOpen;
            Load(false);
        }

        private void OnRemoteFileEvent(object sender, FileEventArgs e)
        {
            // Only events whose file-name part equals this item's name cause a refresh; for
            // example, "sub/Home.gridset" matches an item named "Home.gridset".
            if (Path.GetFileName(e.Name) == Model.Name) NotifyOfPropertyChange(nameof(SyncState));
        }

        private void OnDropboxRestarting(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(SyncState));
        }

        /// <summary>
        /// Returns true only after the settings, thumbnail and background have all been read. Every
        /// other path ends by clearing GridSetSettings and restoring the default background. Errors
        /// are logged and sent to telemetry instead of being thrown.
        /// </summary>
        public bool Load(bool evenIfImporting = false)
        {
            NotifyOfPropertyChange(nameof(Name));

            try
            {
                IArchiveFolder folder = null;
                GridSetSettings settings = null; // this load's own: a load of the item on another thread may clear the property meanwhile
                try
                {
                    // While importing, folder stays null unless evenIfImporting is set, so the
                    // item falls through to the cleared state with no thumbnail.
                    folder = evenIfImporting || !IsImporting ? _getFolder() : null;
                    if (folder != null)
                    {
                        var loader = new ExternalFileLoader(() => folder, false);
                        GridSetSettings = settings = (GridSetSettings)GridSet.SettingsKey.LoadFile(loader, false);

                        // The return below still runs the finally block, so the folder is released
                        // after the thumbnail and colour have been read.
                        Thumbnail = GridImageResolver.ResolveImage(settings.Thumbnail, true);
                        BackgroundColour = settings.ThumbnailBackground;
                        return true;
                    }

                    Thumbnail = null;
                }
                finally
                {
                    // Only folders this item owns are released, and the release goes through the
                    // loaded settings; if the settings failed to load, nothing is disposed here.
                    if (folder != null && _shouldDisposeFolder)
                    {
                        settings?.DisposeArchiveFolder();
                        folder = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Error opening grid set item: {0}", ex);
                ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().AggregateGridSetLoadErrors(ex);

                // Import placeholders keep their override image; other items show a warning symbol
                // after a failed read.
                if (!IsImporting)
                {
                    Thumbnail = new LibrarySymbol("[GRID3X]warning.wmf");
                }
            }

            // Reached both when no folder was read and after an error.
            GridSetSettings = null;
            BackgroundColour = GridSet.DefaultThumbnailBackgroundColor;
            return false;
        }

        public override FileSyncState SyncState
        {
            get
            {
                // A file-format version newer than this build supports takes priority over any
                // Dropbox state, and OnActivated refuses to open such a set.
                if (GridSetSettings != null && GridSetSettings.GridSetFileFormatVersion > GridSet.CurrentGridSetFileFormatVersion)
                {
                    return FileSyncState.OutdatedGridSet;
                }

                return _dropbox == null ? FileSyncState.Unknown : _dropbox.GetRemoteFileSyncState(Model.Name);
            }
        }

        [DependsOn(nameof(ThumbnailOverride))]
        public bool IsImporting => ThumbnailOverride != null || BackgroundColourOverride != null;

        /// <summary>
        /// Placeholders can never be edited, whatever the base class allows.
        /// </summary>
        [DependsOn(nameof(IsImporting))]
        public override bool IsEditing => !IsImporting && base.IsEditing;

        public bool IsOpening
        {
            get { return _isOpening; }
            set
            {
                _isOpening = value;
                NotifyOfPropertyChange(nameof(IsOpening));
            }
        }

        public ISymbol ThumbnailOverride
        {
            get { return _thumbnailOverride; }
            set
            {
                _thumbnailOverride = value;
                NotifyOfPropertyChange(nameof(ThumbnailOverride));
            }
        }
        [DependsOn(nameof(ThumbnailOverride))]
        public ISymbol Thumbnail
        {
            // A set override hides the loaded thumbnail without discarding it, so clearing the
            // override shows the loaded one again.
            get { return _thumbnailOverride ?? _thumbnail; }
            set
            {
                _thumbnail = value;
                NotifyOfPropertyChange(nameof(Thumbnail));
            }
        }

        public Color? BackgroundColourOverride
        {
            get { return _backgroundColourOverride; }
            set
            {
                _backgroundColourOverride = value;
                NotifyOfPropertyChange(nameof(BackgroundColourOverride));
            }
        }

        /// <summary>
        /// Returns the new file name with its extension, or null when the name is unchanged, blank,
        /// or the rename failed. Errors are logged, not thrown.
        /// </summary>
        public static string Rename(GridSetItem gridSetItem, string value)
        {
            string result = null;

            if (gridSetItem.DisplayName != value && !string.IsNullOrWhiteSpace(value))
            {
                try
                {
                    string originalGridSetDisplayName = gridSetItem.DisplayName;

                    using (IArchiveFolder folder = GridApp.DataStore.GetArchiveCollectionFolder(
                            ArchiveUserContentType.GridSets, GridApp.User))
                    {
                        // Uniqueness is checked against the display names of the other grid sets.
                        // The item itself is excluded, so a change of case only is not treated as
                        // a clash.
                        value = CollectionHelper.GetUniqueItemName(value, false, folder
                            .GetEntries(false /* nothing to load from the GridSetItem */)
                            .Select(e => new GridSetItem(e.Name))
                            .Where(g => !g.Matches(gridSetItem, StringComparison.CurrentCultureIgnoreCase)),
                            g => g.DisplayName);

                        // Keeps the original extension; for example, "Chat" renamed from
                        // "Home.gridset" becomes "Chat.gridset".
                        string newName = value + Path.GetExtension(gridSetItem.Name);

                        // Must update this instance of GridSetInfo before renaming the file
                        // as this will also trigger a refresh of GridSetInfo, at which point it will be too late to update the details
                        // associatied with the original gridSetItem.Name key.
                        GridApp.UserGridSets.GridSetsInfo.BeforeRename(gridSetItem, newName);

                        // The old relative path is reported as a local save before the entry is
                        // renamed.
                        GridApp.UserGridSets.LocalFileStateManager.RaiseLocalFileSaving(GridApp.UserGridSets.GetRelativeGridSetPath(gridSetItem.Name));
                        GridSetPersister.TryRenameEntryWithRetry(folder, gridSetItem.Name, newName);

                        result = newName;
                    }

                    // Runs after the folder is closed and compares against the display name
                    // captured before the rename; a matching startup grid set is moved to the new
                    // name and saved.
                    if (GridApp.User.Settings.StartupGridSet == originalGridSetDisplayName)
                    {
                        GridApp.User.Settings.StartupGridSet = value;
                        GridApp.User.Save(true, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.ErrorFormat("Failed to rename grid set: {0}", ex);
                }
            }

            return result;
        }

        public override string Name
        {
            get
            {
                return Model.DisplayName;
            }
            set
            {
                // Placeholders ignore renames. The file name Rename returns is discarded here.
                if (IsImporting) return;
                Rename(Model, value);
            }
        }

        public override UserLanguage GetNameLanguage()
        {
            // Null when no settings are loaded or when their language is not among the known
            // locales.
            return GridSetSettings != null && GridApp.Locales.ContainsKey(GridSetSettings.Language)
                ? GridApp.Locales[GridSetSettings.Language].Settings
                : null;
        }

        public double LoadProgress
        {
            get { return _loadProgress; }
            set
            {
                _loadProgress = value;
                NotifyOfPropertyChange(nameof(LoadProgress));
            }
        }

        /// <summary>
        /// Static and created signalled, so it is shared by every grid set item. WaitOne(0) takes
        /// it without blocking, and the finally block in OnActivated sets it again.
        /// </summary>
        private static readonly AutoResetEvent _isOpeningLock = new AutoResetEvent(true);
        string IAutomationIdProvider.AutomationId => Name;

        public override async Task OnActivated()
        {
            if (IsImporting) return; // place holder items, user cannot open them

            // A second activation during a running open is dropped with a warning, not queued.
            if (!_isOpeningLock.WaitOne(0))
            {
                Logger.Instance.Warn("Grid set not opening as another open is already in progress.");
                return;
            }

            try
            {
                // An outdated set shows a notification asking for an app update and is not opened.
                if (GridSetSettings != null && SyncState == FileSyncState.OutdatedGridSet)
                {
                    Notification.Enqueue(
                        string.Format(StringTranslator.T("You need to update {0} to open this grid set.", "User Settings", null, null), PlatformUtility.AppName),
                        new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray);
                    return;
                }

                IsOpening = true;
                // The set is opened read-only exactly when SyncState reports InSync; SyncState is
                // evaluated again at this point.
                await SetCurrentGridSetAsync(Model, SyncState == FileSyncState.InSync);
            }
            finally
            {
                // Runs even if opening throws, so both the flag and the shared lock are always
                // reset.
                IsOpening = false;
                _isOpeningLock.Set();
            }
        }

        /// <summary>
        /// Input stays disabled for the whole await and is released when the token is disposed.
        /// </summary>
        public static async Task SetCurrentGridSetAsync(GridSetItem gridSetItem, bool openAsReadOnly = false, bool openGridGuide = false)
        {
            using (InputManager.GetCurrentDisablingToken())
            {
                await GridApp.SetCurrentGridSetAsync(openAsReadOnly, gridSetItem, openGridGuide);
            }
        }
    }
}
