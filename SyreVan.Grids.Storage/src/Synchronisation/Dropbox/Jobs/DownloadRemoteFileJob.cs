/*
 * Fetches one revision of a remote file into the temp scratch folder, checks it against the server
 * metadata, and hands it on to the local queue. OnAddToQueue reports PendingDownload. Execute
 * skips revisions FileState already holds and queues a DeleteLocalFileJob when no stream comes
 * back. Otherwise it checks size, the optional content hash and parsability, then queues an
 * UpdateLocalFileJob that reads the same temp entry. OnRemoveFromQueue then records ServerMetadata
 * unless the download was discarded, and reports Downloaded.
 */
using SyreVan;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Xml.Serialization;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	/// <summary>
	/// Job to download file from Dropbox to local disk.
	/// </summary>
	public class DownloadRemoteFileJob : RemoteJob
	{
		/// <summary>
		/// Optional Dropbox content hash; when null or empty, Execute skips the hash check and
		/// compares only the size.
		/// </summary>
		public string ServerContentHash;

		public DropboxMetadata ServerMetadata { get; set; }

		private bool _discarded;

		public override int Priority
		{
			get
			{
				// GridSetsInfo.info jobs get 5, grid set files 1, and all other files 0.
				if (IsGridSetsInfo)
					return 5;
				return IsGridSet ? 1 : 0;
			}
		}

		public override string Description
		{
			get { return "Download remote file: " + Path; }
		}

		public DownloadRemoteFileJob(string path, DropboxMetadata serverMetadata, string serverContentHash)
		{
			ServerMetadata = serverMetadata;
			Path = path;
			ServerContentHash = serverContentHash;
		}

		public DownloadRemoteFileJob()
		{
		}

		public override void OnAddToQueue(RemoteJobExecutionContext context)
		{
			context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.PendingDownload);
		}

		public override void Execute(RemoteJobExecutionContext context)
		{
			// When the revision already matches the recorded one, the job only clears the file's
			// sync state.
			if (!IsEffective(context.FileState))
			{
				context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.None);
				return;
			}

			context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.Downloading);

			// Asks for the specific revision named in ServerMetadata, using the "rev:" form, and
			// blocks until the stream is returned.
			using (var stream = context.DropboxClient.DownloadFile(Path.ToDropboxPath(), "rev:" + ServerMetadata.Rev, context.CancellationToken).Result)
			{
				// A null stream is taken to mean the remote file is gone, so the local copy is
				// queued for deletion instead.
				if (stream == null)
				{
					context.AddToLocalQueue(new DeleteLocalFileJob(Path));
					return;
				}

				var globalScratchFolderContext = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IDataStore>();
				// The revision suffix keeps downloads of different revisions apart; for example,
				// Path a.gridset with Rev r1 is stored under Dropbox, Download as a.gridset.r1.
				var tempFilePath = System.IO.Path.Combine("Dropbox", "Download", Path + "." + ServerMetadata.Rev);
				using (var tempFolder = globalScratchFolderContext.GetArchiveCollectionFolder(ArchiveContentType.Temp))
				{
					tempFolder.WriteEntry(stream, tempFilePath);
					IArchiveEntry fileInfo = tempFolder.GetEntry(tempFilePath);
					if (fileInfo == null)
					{
						// The exception leaves Execute before anything is queued locally.
						throw new Exception("File did not download from Dropbox, retry needed");
					}
					else
					{
						// The size is measured by reopening the written entry, so it reflects what
						// actually landed in the temp folder.
						long downloadedFileSize = -1;
						using (Stream tempFolderStream = fileInfo.Read())
						{
							downloadedFileSize = tempFolderStream.Length;
						}
						// A mismatch removes the temp entry before throwing, so a failed attempt
						// leaves no file under this revision's name.
						if ((long)ServerMetadata.Bytes != downloadedFileSize)
						{
							// this means the file on dropbox changed after the current update request
							StorageContainerPersister.TryDelete(fileInfo);
							throw new Exception("Downloaded file not the same size as on Dropbox, retry needed");
						}
						if (!string.IsNullOrEmpty(ServerContentHash))
						{
							// The hasher works on the stored entry, and its result must equal the
							// server's hash string exactly.
							var dropboxHasher = ServiceProvider.CreateService<IDropboxHasher>();
							string dropboxHash = dropboxHasher.ComputeHash(fileInfo);
							if (ServerContentHash != dropboxHash)
							{
								// this means the file on dropbox changed after the current update request
								StorageContainerPersister.TryDelete(fileInfo);
								throw new Exception("Hash of downloaded file does not match Dropbox, retry needed");
							}
						}

						// On success the temp entry is kept because UpdateLocalFileJob reads it by
						// tempFilePath; otherwise it is deleted and the job is marked discarded.
						if (IsParsable(fileInfo))
						{
							context.AddToLocalQueue(new UpdateLocalFileJob(Path, tempFilePath, ServerMetadata));
						}
						else
						{
							StorageContainerPersister.TryDelete(fileInfo);
							_discarded = true;
							context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.None);
						}
					}
				}
			}
		}

		public override void OnRemoveFromQueue(JobExecutionContext context)
		{
			// A download that was discarded is not held here: recorded, it would be taken for a local delete
			if (!_discarded)
				context.FileState.SetRemoteMetadata(ServerMetadata);
			// Downloaded is reported whether or not the file was discarded.
			context.DropboxManager.OnStateChanged(Path, FileSyncState.Downloaded);
		}

		internal bool IsEffective(FileState fileState)
		{
			// Equal revisions mean FileState already records this server version for Path.
			return ServerMetadata.Rev != fileState.GetRev(Path);
		}

		/// <summary>
		/// Returns true if file is a GridSetsInfo file, or if is a grid set file and can be loaded.
		/// </summary>
		private bool IsParsable(IArchiveEntry archiveEntry)
		{
			// The info file is matched case-insensitively and judged only by whether it
			// deserialises.
			if (String.Equals(System.IO.Path.GetFileName(Path), "GridSetsInfo.info", StringComparison.OrdinalIgnoreCase))
			{
				return IsGridSetsInfoFile(archiveEntry);
			}
			// Files that are not grid sets pass without inspection; grid sets must yield their
			// settings.
			return !GridSet.IsGridSetFileName(Path) || IsGridSetFile(archiveEntry);
		}

		private static bool IsGridSetsInfoFile(IArchiveEntry archiveEntry)
		{
			try
			{
				using (var stream = archiveEntry.Read())
				{
					// The result is thrown away; a deserialisation that succeeds is the whole
					// test.
					SerializationHelper.Deserialize<FolderItem>(stream);
				}
				return true;
			}
			catch (Exception ex)
			{
				Logger.Instance.Warn($"Remote GridSetsInfo.info file could not be deserialised and will be ignored. {ex}");
				return false;
			}
		}

		private bool IsGridSetFile(IArchiveEntry archiveEntry)
		{
			// The encrypter is picked by the file's extension, so each kind of grid set is opened
			// with its own content encrypter.
			var contentEncrypterFunc = GridSet.GetContentEncrypterFunc(SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IContentEncrypter>());
			var contentEncrypter = contentEncrypterFunc(System.IO.Path.GetExtension(Path));

			try
			{
				using (var gridSet = new CompressedArchiveFolder(null, archiveEntry.Read(), ArchiveMode.Read, false, contentEncrypter, null))
				{
					// A missing settings entry gives null and makes the file unparsable; any
					// exception is logged and also gives false.
					var gridSetSettings = ExternalFileDeserializer.Deserialize<GridSetSettings>(() => gridSet, GridSet.SettingsKey.GetFilePath(), string.Empty, false);
					return gridSetSettings != null;
				}
			}
			catch (Exception ex)
			{
				Logger.Instance.Warn($"Remote grid set file could not be deserialised and will be ignored. {ex}");
				return false;
			}
		}
	}
}
