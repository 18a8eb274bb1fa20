using System.IO;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
	public abstract partial class GridExplorerViewModelBase
	{
		/// <summary>
		/// A grid set file changed here or on the remote store: a deleted one leaves the explorer, any other
		/// shows (added if new) with its sync state, and the explorer's layout is saved.
		/// </summary>
		private void OnFileEvent(object sender, FileEventArgs e)
		{
			if (e.FileFilter != FileType.GridSet && !SyncFileFilter.IsGridSet(e.Name)) return;
			var fileName = Path.GetFileName(e.Name);
			if (e.SyncState == FileSyncState.Deleted) {
				RemoveItem(GetGridSetItem(fileName));
			}
			else {
				var item = GetGridSetItem(fileName, createIfNotExists: true);
				if (item == null) return;
				item.Load(false);
				item.NotifyOfPropertyChange(nameof(GridSetItemViewModel.SyncState));
			}
			BeginSaveGridSetsInfo();
		}
	}
}
