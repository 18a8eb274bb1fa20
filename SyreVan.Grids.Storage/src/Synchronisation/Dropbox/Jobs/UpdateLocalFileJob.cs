using System;
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Grids.Storage.Grid3;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	/// <summary>
	/// Job to update file on local disk with version stored in temp location.
	/// 
	/// Needed because the file will be altered via IDataStore, and a temp file is
	/// needed if the download process wants to check or create a grid set before committing
	/// the change.
	/// </summary>
	public class UpdateLocalFileJob : LocalJob
	{
		public DropboxMetadata ServerMetadata { get; set; }
		public string TempPath { get; set; }

		public override string Description
		{
			get { return "Update local file: " + Path; }
		}

		public UpdateLocalFileJob(string path, string tempPath, DropboxMetadata serverMetadata)
		{
			Path = path;
			ServerMetadata = serverMetadata;
			TempPath = tempPath;
		}

		public UpdateLocalFileJob()
		{
		}

		public override bool CanExecute(ILocalFileStateManager localFileStateManager)
		{
			if (!base.CanExecute(localFileStateManager))
				return false;

			if (System.IO.Path.GetFileName(Path) == "GridSetsInfo.info")
				return true;

			if (!SyncFileFilter.IsGridSetExtension(System.IO.Path.GetExtension(Path)))
				return true;

			var globalScratchFolderContext = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDataStore>();
			using (var tempFolder = globalScratchFolderContext.GetArchiveCollectionFolder(ArchiveContentType.Temp))
			{
				try
				{
					using (var stream = tempFolder.GetEntry(TempPath)?.Read())
					{
						if (!GridSet.IsNewerGridSetFileFormat(() => new SyreVan.IO.Compression.CompressedArchiveFolder(Path, stream, SyreVan.IO.ArchiveMode.Read, false, null, null)))
							return true;
					}
				}
				catch (IOException ex) // this can occur if Dropbox is still releasing the file after a download occurs
				{
					Logger.Instance.WarnFormat("Failed to open Dropbox temp copy: {0}", ex.Message);
					return false;
				}
			}

			if (GridSet.IsNewerGridSetFileFormat(() => localFileStateManager.GetLocalGridSet(Path)))
				return true;

			return false;
		}

		public override void Execute(JobExecutionContext context)
		{
			using (GlobalReadWriteLock.Acquire())
			{
				var globalScratchFolderContext = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDataStore>();
				using (var tempFolder = globalScratchFolderContext.GetArchiveCollectionFolder(ArchiveContentType.Temp))
				{
					var fileInfo = tempFolder.GetEntry(TempPath);
					using (var stream = fileInfo.Read())
					{
						context.GridSetFolder.WriteEntry(stream, Path);

						context.FileState.SetMetadata(new FileMetadata
						{
							Path = Path,
							Size = stream.Length,
							UtcDateModified = DateTime.UtcNow,
							RemoteMetadata = ServerMetadata
						});
					}
					StorageContainerPersister.TryDelete(fileInfo);
				}
			}

			context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.Downloaded);
		}
	}
}
