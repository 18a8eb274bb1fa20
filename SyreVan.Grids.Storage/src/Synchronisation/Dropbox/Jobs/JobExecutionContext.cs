/*
 * Bundles the recorded file state, the local grid set folder and the manager that receives sync
 * state events, for local jobs' Execute and for OnRemoveFromQueue.
 */
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	public class JobExecutionContext
	{
		public FileState FileState { get; private set; }

		public IArchiveFolder GridSetFolder { get; private set; }

		public IDropboxManager DropboxManager { get; private set; }

		public JobExecutionContext(FileState fileState, IArchiveFolder gridSetFolder, IDropboxManager dropboxManager)
		{
			FileState = fileState;
			GridSetFolder = gridSetFolder;
			DropboxManager = dropboxManager;
		}
	}
}
