/*
 * Extends the job context with what remote jobs need: the Dropbox client, the cancellation token
 * their calls observe, and a callback that queues follow-up local work, as downloads do with
 * UpdateLocalFileJob.
 */
using System;
using System.Threading;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	public class RemoteJobExecutionContext : JobExecutionContext
	{
		public IDropboxClient DropboxClient { get; private set; }

		public Action<LocalJob> AddToLocalQueue { get; private set; }

		public CancellationToken CancellationToken { get; private set; }

		public RemoteJobExecutionContext(IDropboxClient dropboxClient, FileState fileState, IArchiveFolder gridSetFolder, IDropboxManager dropboxManager, Action<LocalJob> addToLocalQueue, CancellationToken cancellationToken)
			: base(fileState, gridSetFolder, dropboxManager)
		{
			DropboxClient = dropboxClient;
			AddToLocalQueue = addToLocalQueue;
			CancellationToken = cancellationToken;
		}
	}
}
