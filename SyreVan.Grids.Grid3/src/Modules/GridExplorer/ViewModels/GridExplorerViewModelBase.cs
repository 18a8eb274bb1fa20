/*
 * Abstract view model for the grid explorer. It fills pages of grid set and folder items through a
 * loader, keeps them in step with local folder-watcher and remote sync events, and writes the page
 * layout back to the user's grid sets info. The constructor registers command handlers for the
 * explorer and for each plug-in, then subscribes to watcher and sync events. It loads at once if
 * the remote store has already synchronised, and otherwise waits for that to happen. Loads and
 * saves are queued onto one shared task under a lock, so each runs only after the one queued
 * before it has finished. Subclasses supply the menu, input bindings, input refresh and
 * access-target refresh.
 */
using SyreVan.ApplicationModel;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Observables;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Threading.Tasks;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
	public abstract partial class GridExplorerViewModelBase : ViewModelBase, IWindowContent, IDisposable, IInputSystemOwner
	{
		public static readonly TimeSpan AnimationTime = TimeSpan.FromMilliseconds(400L);

		/// <summary>
		/// Set only by the loader's completion callback, so IsEmpty reports false while the first
		/// load is still running.
		/// </summary>
		private bool _finishedInitialLoad;
		private bool _isMenuBarVisible;
		private readonly GridExplorerLoader<FolderPageViewModel> _loader;
		private readonly CommandManager _commandManager;
		private bool _isEditing;
		/// <summary>
		/// Guards every read-and-replace of _loadTask; the chain starts already completed, so the
		/// first queued continuation can run immediately.
		/// </summary>
		private readonly object _loadTaskLock = new object();
		private Task _loadTask = Task.CompletedTask;
		/// <summary>
		/// Cancelled in OnDispose, so a queued or running load stops when the view model is
		/// disposed.
		/// </summary>
		private readonly CancellationTokenSource _loaderCancellationTokenSource = new CancellationTokenSource();

		public abstract GridExplorerMenuViewModelBase ExplorerMenu { get; }

		public ActiveViewType ViewType => ActiveViewType.Explorer;

		public bool IsRemoteEditing => GridApp.User.IsRemoteUser;

		public bool IsFullScreenWhenMaximised => true;

		public bool IsComputerControl => false;

		/// <summary>
		/// Touch corners stay enabled for every title-bar setting except Never.
		/// </summary>
		public bool IsTouchCornersToShowMenuEnabled => GridApp.ComputerSettings.GeneralSettings.ShowViewerTitleBar != ShowViewerTitleBarType.Never;

		public string WindowTitle => string.Format(StringTranslator.T("{0} - Grid Explorer", "Grid Explorer", null, null), PlatformUtility.AppName);

		public InputManager InputManager { get; protected set; }

		public virtual bool IsMenuBarVisible
		{
			get => _isMenuBarVisible;
			set
			{
				_isMenuBarVisible = value;
				NotifyOfPropertyChange(nameof (IsMenuBarVisible));
			}
		}

		/// <summary>
		/// Raises the touch-corner change first, then shows the menu bar only when the setting is
		/// Yes, so any other value hides it.
		/// </summary>
		public void UpdateShowViewerTitleBarType()
		{
			NotifyOfPropertyChange(nameof (IsTouchCornersToShowMenuEnabled));
			IsMenuBarVisible = GridApp.ComputerSettings.GeneralSettings.ShowViewerTitleBar == ShowViewerTitleBarType.Yes;
		}

		public virtual IEnumerable<InputKeyBinding> InputBindings
		{
			get
			{
				yield break;
			}
		}

		protected IDispatcher Dispatcher { get; }

		public GridExplorerGridPageCollection Pages { get; }

		public Action<bool> OnCurrentPageIndexChanged { get; set; }

		public Func<Task> OnActiveFolderChanged { get; set; }

		/// <summary>
		/// Write-only; the value is passed on as removeTargets, so true asks subclasses to drop
		/// access targets and false refreshes them.
		/// </summary>
		public bool IsSliding
		{
			set => RefreshAccessTargets(value);
		}

		public bool IsOffline => GridApp.DropboxManager.IsOffline;

		/// <summary>
		/// The null-conditional gives null when there is no manager, and null == false is false, so
		/// this is true only while an existing manager has not yet synchronised.
		/// </summary>
		public bool IsLoadingRemote => GridApp.DropboxManager?.HasSynchronised == false;

		public bool IsEmpty
		{
			get
			{
				// An explorer with pages that all lack items counts as empty, but only once the
				// initial load has finished.
				return _finishedInitialLoad && !Pages.Any((GridExplorerGridPageViewModel x) => x.Items.Any());
			}
		}

		public bool IsEditing
		{
			get { return _isEditing; }
			set {
				if (_isEditing == value) return;
				_isEditing = value;
				// Input stays disabled until page switching, clean-up and the input refresh below
				// have completed.
				using (InputManager.GetDisablingToken()) {
					if (!value) {
						// Picks the non-empty page nearest the current index; the stable sort
						// breaks ties by page order. For example, with the current index 2 and
						// items only on pages 0 and 3, the distances are 2 and 1, so page 3 wins.
						// If no page has items, null is passed.
						var pageToActivate = Enumerable.Where(Pages, page => page.Items.Count > 0).OrderBy(page =>
								Math.Abs(Pages.CurrentPageIndex - Pages.IndexOf(page))).FirstOrDefault();
						Pages.SetCurrentPage(pageToActivate).GetAwaiter(); // fire and forget

						Pages.CleanUp();
						// Leaving edit mode is the point where the changed layout is written.
						BeginSaveGridSetsInfo();
					} else Pages.CleanUp();
					NotifyOfPropertyChange(nameof (IsEditing));
					OnIsEditingChanged();
					RefreshInputSystem();
				}
			}
		}

		/// <summary>
		/// IsEmpty is computed on each read, so this only raises the change notification.
		/// </summary>
		internal void OnPagesOrItemsChanged()
		{
			NotifyOfPropertyChange(nameof(IsEmpty));
		}

		protected virtual void OnIsEditingChanged()
		{
		}


		/// <summary>
		/// Dispatcher is resolved first because later steps such as RemoveItem marshal work through
		/// it.
		/// </summary>
		protected GridExplorerViewModelBase()
		{
			Dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

			_commandManager = AddDisposable(new CommandManager());
			_commandManager.RegisterCommandHandler(new GridExplorerCommandHandler(this));
			foreach (IPlugInDefinition plugInDefinition in GridApp.PlugInDefinitions) {
				_commandManager.RegisterCommandHandler(plugInDefinition.ExplorerCommandHandler);
			}

			// The loader's callbacks create or move each grid set item to its preferred page,
			// resolve pages and folders through GetPage, prune stale folders through
			// OnFoldersLoaded, and finally mark the initial load done.
			_loader = new GridExplorerLoader<FolderPageViewModel>(null,
				(gridSet, _) => GetGridSetItem(gridSet.Name, true, true), GetPage, OnFoldersLoaded, () => {
					_finishedInitialLoad = true;
					NotifyOfPropertyChange(nameof(IsEmpty));
				});

			var syncFolderWatcher = GridApp.FolderWatcher;
			AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => syncFolderWatcher.Changed += x,
				x => syncFolderWatcher.Changed -= x, OnLocalFileChanged);
			AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<string>>>(x => syncFolderWatcher.Renamed += x,
				x => syncFolderWatcher.Renamed -= x, OnLocalFileRenamed);
			AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => syncFolderWatcher.FolderDeleted += x,
				x => syncFolderWatcher.FolderDeleted -= x, OnLocalFolderDeleted);

			AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => GridApp.DropboxManager.RemoteFileEvent += x,
				x => GridApp.DropboxManager.RemoteFileEvent -= x, OnRemoteFileEvent);
			AddDisposableEventHandler(x => GridApp.DropboxManager.IsWaitingChanged += x,
				x => GridApp.DropboxManager.IsWaitingChanged -= x, OnRemoteWaitingChanged);

			Pages = AddDisposable(new GridExplorerGridPageCollection(this));

			// Before the first remote sync, loading waits for OnHasSynchronisedChanged, and that
			// path skips explorer telemetry; otherwise loading starts now with telemetry.
			if (!GridApp.DropboxManager.HasSynchronised) {
				AddDisposableEventHandler(h => GridApp.DropboxManager.HasSynchronisedChanged += h,
					h => GridApp.DropboxManager.HasSynchronisedChanged -= h, OnHasSynchronisedChanged);
			} else BeginLoadGridsSets(true);
		}

		/// <summary>
		/// Closing is never refused.
		/// </summary>
		public bool RequestCloseView(ViewClosingReason reason)
		{
			return true;
		}




		public void ActivateCommands(IEnumerable<Command> commands, ITarget trigger, Action activatedCallback,
			UserAccessMethod accessMethod)
		{
			// This view model is passed as the command context, so registered handlers act on it.
			_commandManager.EnqueueCommands(commands, this, trigger, activatedCallback, accessMethod);
		}

		/// <summary>
		/// Searches items on all pages and inside folders; SingleOrDefault throws if more than one
		/// item matches. Without createIfNotExists it only looks up. Otherwise it places a new item
		/// on the loader's preferred page, or returns null if the item could not be created, and it
		/// moves an existing item when updatePosition is set and it sits on another page.
		/// </summary>
		private GridSetItemViewModel GetGridSetItem(string fileName, bool createIfNotExists = false, bool updatePosition = false,
			StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
		{
			var file = new GridSetItem(fileName);
			var existing = Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().SingleOrDefault(g => g.Model.Matches(file, stringComparison));
			if (!createIfNotExists) return existing;

			var page = _loader.GetPreferredPage(file, out var pageInfo);

			if (existing == null) {
				if (!TryAddDisposable(() => new GridSetItemViewModel(file, true, ExplorerMenu.DeleteCommand), out existing))
				{
					return null;
				}

				Pages.AddItem(existing, page, pageInfo);
			}
			else if (updatePosition) {
				if (Pages.GetContainingPage(existing) != page) RemoveItem(existing);
				Pages.AddItem(existing, page, pageInfo);
			}

			return existing;
		}

		/// <summary>
		/// Grows the collection until the index exists; for example, with Count 2 and index 4,
		/// three pages are added.
		/// </summary>
		private FolderPageViewModel GetPage(int pageIndex, ExplorerPage pageInfo, FolderItem folder)
		{
			while (Pages.Count <= pageIndex) Pages.Add();
			FolderPageViewModel page = Pages[pageIndex];
			// With a folder, the folder item is found by name on that page, or else created and
			// added, and its inner page is returned, so callers place grid sets inside the folder.
			if (folder != null) {
				var existingFolder = page.Items.OfType<FolderItemViewModel>().FirstOrDefault(f => f.Name == folder.Name);
				if (existingFolder == null && !TryAddDisposable(() => new FolderItemViewModel(folder, this), out existingFolder)) {
					return null;
				}

				Pages.AddItem(existingFolder, page, pageInfo);
				page = existingFolder.Page;
			}

			return page;
		}

		/// <summary>
		/// Does nothing for a null item or one on no page; the removal itself runs later on the UI
		/// thread, followed by clean-up and an access-target refresh.
		/// </summary>
		public void RemoveItem(GridExplorerItemTargetViewModel item)
		{
			if (item == null) return;
			var page = Pages.GetContainingPage(item);
			if (page == null) return;

			Dispatcher.InvokeOnUIThread(() => {
				page.Items.Remove(item);
				Pages.CleanUp();
				RefreshAccessTargets();
			});
		}

		private void OnLocalFileRenamed(object sender, ValueChangedEventArgs<string> e)
		{
			// Only renames that produce a grid set are handled.
			if (!SyncFileFilter.IsGridSet(e.NewValue)) return;

			// A grid set renamed to another grid set keeps its item, which is renamed in place and
			// reloaded. A file that becomes a grid set is handled as a newly synchronised file.
			if (SyncFileFilter.IsGridSet(e.OldValue)) { //grid set rename
				var gridSetModel = GetGridSetItem(Path.GetFileName(e.OldValue));
				if (gridSetModel != null) {
					gridSetModel.Model.Name = Path.GetFileName(e.NewValue);
					gridSetModel.Load(false);
				}
			}
			else OnFileEvent(sender, new FileEventArgs(FileSyncState.Synchronised, FileType.GridSet, e.NewValue));
		}

		private void OnLocalFolderDeleted(object sender, FileEventArgs e)
		{
			// Only deletion of the archive folder is handled; every item, folders included, is
			// then removed in reverse order and the layout is saved.
			if (e.Name != GridApp.UserGridSets.ArchiveFolder.Name) return;
			foreach (var gridSet in Enumerable.Reverse(Pages.AllItemsIncludingFolderItems)) {
				RemoveItem(gridSet);
			}
			BeginSaveGridSetsInfo();
		}



		private void OnLocalFileChanged(object sender, FileEventArgs e)
		{
			if (!SyncFileFilter.IsGridSet(e.Name)) return;
			// A synchronised change is forwarded on the UI thread, and only when its file name
			// matches a stored grid set ignoring case; other sync states are forwarded on the
			// calling thread.
			if (e.SyncState == FileSyncState.Synchronised) {
				if (GridApp.UserGridSets.GetGridSets().Any(g => string.Equals(Path.GetFileName(e.Name), g.Name, StringComparison.CurrentCultureIgnoreCase)))
				{
					Dispatcher.InvokeOnUIThread(() =>
						OnFileEvent(sender, e));
				}
			}
			else OnFileEvent(sender, e);
		}

		private void OnRemoteFileEvent(object sender, FileEventArgs e)
		{
			OnFileEvent(sender, e);
		}

		private void OnRemoteWaitingChanged(object sender, EventArgs e)
		{
			NotifyOfPropertyChange(nameof(IsOffline));
		}

		/// <summary>
		/// Runs the deferred first load, without telemetry.
		/// </summary>
		private void OnHasSynchronisedChanged(object sender, EventArgs e)
		{
			NotifyOfPropertyChange(nameof(IsLoadingRemote));
			BeginLoadGridsSets(false);
		}



		public virtual void RefreshInputSystem(object sender = null, bool pauseBeforeDwell = false)
		{
		}

		/// <summary>
		/// Saving and deleted notices bracket the deletion, and the file deletion and item removal
		/// happen under the global read-write lock.
		/// </summary>
		public void DeleteGridSet(GridSetItemViewModel gridSet, bool moveToRecycleBin = false)
		{
			var path = GridApp.UserGridSets.GetRelativeGridSetPath(gridSet.Model.Name);
			GridApp.UserGridSets.LocalFileStateManager.RaiseLocalFileSaving(path);
			using (GlobalReadWriteLock.Acquire()) {
				GridApp.UserGridSets.DeleteGridSet(gridSet.Model.Name, moveToRecycleBin);
				RemoveItem(gridSet);
			}
			GridApp.UserGridSets.LocalFileStateManager.RaiseLocalFileDeleted(path);
		}

		internal void BeginSaveGridSetsInfo()
		{
			lock (_loadTaskLock) {
				// Waits for the previous load or save. If that task faulted, a warning is logged
				// and nothing is written; if it was cancelled, nothing is written either.
				_loadTask = _loadTask.ContinueWith(t => {
					if (t.Exception != null) {
						Logger.Instance.WarnFormat("Skipping saving grid sets info: {0}", t.Exception.InnerException);
						return;
					}
					if (t.IsCanceled) return;
					var gridSets = new FolderItem();
					foreach (var page in Pages) {
						// Empty pages are skipped, so the saved page list has no gaps; items from
						// pages 0 and 2 are saved as pages 0 and 1.
						if (page.Items.Count < 1) continue;

						var explorerPage = new ExplorerPage();
						gridSets.Pages.Add(explorerPage);

						foreach (var item in page.Items) {
							if (item is FolderItemViewModel f) {
								var folder = new FolderItem(item.Name);
								// A folder is saved with a single page holding its grid sets.
								folder.Pages.Add(new ExplorerPage());
								foreach (GridSetItemViewModel g in f.Page.Items) {
									folder.Pages[0].Add(g.Model);
								}
								explorerPage.Add(folder);
							}
							else explorerPage.Add(((GridSetItemViewModel) item).Model);
						}
					}
					GridApp.UserGridSets.GridSetsInfo.Write(gridSets);
				});
			}
		}

		internal List<string> GetGridSetLanguages()
		{
			// Blank languages are dropped but duplicates are kept, so two English sets yield two
			// entries; the list is sorted with the default string comparer.
			return Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>()
				.Where(g => g.GridSetSettings != null).Select(g => g.GridSetSettings.Language)
				.Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => l).OrderBy(l => l).ToList();
		}

		private void BeginLoadGridsSets(bool logGridExplorerTelemetry)
		{
			lock (_loadTaskLock) {
				// The previous task's outcome is ignored. The token plus NotOnCanceled skip this
				// load if disposal cancels it before it starts, and it runs on the default
				// scheduler, off the UI thread.
				_loadTask = _loadTask.ContinueWith(_ => {
					try {
						_loader.Load(_loaderCancellationTokenSource.SafeGetCancellationToken());

						RefreshAccessTargets();

						if(logGridExplorerTelemetry)
							GridExplorerTelemetry.TrackExplorerTelemetryEvent(Pages);

						Pages.CaptureSymbolImpressions(Pages.ActivePage);
					}
					catch (OperationCanceledException) when (logGridExplorerTelemetry) {
						GridExplorerTelemetry.TrackExplorerTelemetryEvent((ExplorerStatsDto)null);
						throw;
					}
				}, _loaderCancellationTokenSource.SafeGetCancellationToken(),
					TaskContinuationOptions.NotOnCanceled, TaskScheduler.Default);
			}
		}

		//removing folders that exist but are not among the persisted folders
		private void OnFoldersLoaded(List<FolderPageViewModel> persistedFolders)
		{
			// Folder items whose inner page is not among the persisted pages are removed; the list
			// is copied first so removal does not affect the query.
			foreach (var vm in Pages.SelectMany(p => p.Items).OfType<FolderItemViewModel>().Where(f => !persistedFolders.Contains(f.Page)).ToList()) {
				RemoveItem(vm);
			}
		}

		public virtual void RefreshAccessTargets(bool removeTargets = false)
		{
		}



		/// <summary>
		/// Reuses an existing item or adds a placeholder and switches to it. Import progress is
		/// shown through overrides while the import runs on the thread pool under the global lock,
		/// with progress marshalled to the UI thread.
		/// </summary>
		public async Task<GridSetItemViewModel> DoImportAsync(GridSetResultViewModel result, FolderPageViewModel preferedPage = null)
		{
			GridSetItemViewModel progressViewModel;
			var existingGridSetItem = GetGridSetItem(result.NewFileName);
			if (existingGridSetItem != null) {
				progressViewModel = existingGridSetItem;
				progressViewModel.BackgroundColourOverride = progressViewModel.BackgroundColour;
				progressViewModel.ThumbnailOverride = result.ImageSymbol;
				progressViewModel.LoadProgress = 0;
			}
			else {
				progressViewModel = AddDisposable(new GridSetItemViewModel(new GridSetItem(result.NewFileName), true, ExplorerMenu.DeleteCommand));
				progressViewModel.BackgroundColourOverride = progressViewModel.BackgroundColour;
				progressViewModel.ThumbnailOverride = result.ImageSymbol;
				progressViewModel.LoadProgress = 0;
				await AddItemAndSwitchTo(progressViewModel, preferedPage ?? Pages.ActivePage, true);
			}
			return await Task.Run(() => {
				var success = false;
				try {
					using (GlobalReadWriteLock.Acquire())
						result.Import(p => Dispatcher.InvokeOnUIThread(() => progressViewModel.LoadProgress = p), progressViewModel);
					success = true;
				}
				catch (Exception ex) {
					Logger.Instance.ErrorFormat("Failed to import grid set {0}: {1}", result.Caption, ex);
				}
				// A failed import or a failed reload counts as failure. The user is notified, and
				// only a newly added placeholder is deleted; an existing item is kept. The
				// overrides are cleared either way, and null is returned on failure.
				if (success && progressViewModel.Load(true)) {
					Pages.CleanUp();
					RefreshAccessTargets();
				}
				else {
					success = false;
					GridSetImportUtility.NotifyOfGridSetImports(new[] { result.NewFileName }, false);
					if (existingGridSetItem == null) DeleteGridSet(progressViewModel);
				}
				progressViewModel.ThumbnailOverride = null;
				progressViewModel.BackgroundColourOverride = null;
				return success ? progressViewModel : null;
			});
		}

		public async Task<FolderItemViewModel> CreateFolder(string folderName)
		{
			// The name is made unique among folder items on top-level pages; the layout is not
			// saved here.
			var folderItem = new FolderItem(CollectionHelper.GetUniqueItemName(folderName, false, Pages.AllItems.OfType<FolderItemViewModel>().Select(folder => folder.Name).ToList()));
			var vm = AddDisposable(new FolderItemViewModel(folderItem, this));
			await AddItemAndSwitchTo(vm, Pages.ActivePage, false);
			return vm;
		}

		public async Task AddItemAndSwitchTo(GridExplorerItemTargetViewModel item, FolderPageViewModel preferedPage, bool beginSaveGridSetsInfo)
		{
			// The collection may place the item on a page other than the preferred one, so the
			// switch uses the returned page.
			var actualPage = Pages.AddItem(item, preferedPage);
			await ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(async () => {
				await Pages.SetCurrentPage(actualPage as GridExplorerGridPageViewModel, true);
				if (beginSaveGridSetsInfo)
					BeginSaveGridSetsInfo();
			});
		}

		protected override void OnDispose()
		{
			// Cancelling first skips any queued load. If the task just before the final save ends
			// cancelled, that save writes nothing. The token source is disposed last, after base
			// disposal.
			_loaderCancellationTokenSource.Cancel();
			InputManager?.Dispose();
			BeginSaveGridSetsInfo();
			base.OnDispose();
			_loaderCancellationTokenSource.Dispose();
		}

		protected void CreateInputManager(ITargetProvider targetProvider, Func<InputProfile> createInputProfile,
			bool startPowerSavingTimers, bool pauseBeforeDwell = false)
		{
			// The input manager is built from the computer's access device settings;
			// pauseBeforeDwell additionally applies the viewer's post-jump dwell pause.
			InputManager = InputManager.CreateInputManager(targetProvider, GridApp.ComputerSettings.AccessDevicesSettings,
				createInputProfile, startPowerSavingTimers);
			if (pauseBeforeDwell) SyreVan.Grids.Grid3.Modules.GridViewer.GridViewer.PauseBeforeDwellAfterJump();
		}

		public CommandBatchModification ChangeGrid(string gridName, CommandExecutionContext context)
		{
			return new CommandBatchModification() { };
		}
	}
}
