/*
 * Pushes a local file to Dropbox as a resumable series of steps. Progress lives on the job itself
 * in UploadState, UploadId, UploadResponse and CurrentRev, so a later Execute on the same job
 * continues from the last completed step. When OldPath differs from Path, the rename goes through
 * a temporary name in two recorded steps. The file is then sent through an upload session and
 * committed with CurrentRev. Every exit from Execute resets the reported sync state to None, and
 * OnRemoveFromQueue records the resulting remote metadata.
 */
using System;
using System.IO;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using System.Threading;
using Dropbox.Api.Files;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	/// <summary>
	/// Job to update file on Dropbox with version stored locally.
	/// </summary>
	public class UpdateRemoteFileJob : RemoteJob
	{
		/// <summary>
		/// Differs from Path when the remote file must be renamed before uploading, or instead of
		/// it.
		/// </summary>
		public string OldPath { get; set; }
		public bool OnlyRequiresRename { get; set; }

		/// <summary>
		/// Revision of current Dropbox file, or null if file not in Dropbox.
		/// </summary>
		public string CurrentRev { get; set; }
		/// <summary>
		/// Replaced after the rename and after the commit. It is set to null when Dropbox stores
		/// the file under a different name, which stops OnRemoveFromQueue from recording it.
		/// </summary>
		public DropboxMetadata RemoteMetadata { get; set; }
		public UpdateRemoteFileState UploadState { get; set; }
		public string UploadId { get; set; }
		public UploadSessionCursor UploadResponse { get; set; }

		public override int Priority
		{
			get
			{
				// GridSetsInfo.info gets 3, grid set files 2, and other files 1.
				if (IsGridSetsInfo)
					return 3;
				return IsGridSet ? 2 : 1;
			}
		}

		public override string Description
		{
			get { return "Update remote file: " + Path; }
		}

		public UpdateRemoteFileJob(string oldPath, string path, bool onlyRequiresRename, string currentRev, DropboxMetadata currentMetadata)
		{
			OldPath = oldPath;
			Path = path;
			OnlyRequiresRename = onlyRequiresRename;
			CurrentRev = currentRev;
			// A new job starts at NotStarted; the parameterless constructor leaves the enum
			// default, which is also NotStarted.
			UploadState = UpdateRemoteFileState.NotStarted;
			RemoteMetadata = currentMetadata;
		}

		public UpdateRemoteFileJob()
		{
		}

		public override void OnAddToQueue(RemoteJobExecutionContext context)
		{
			context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.PendingUpload);
		}

		public override void Execute(RemoteJobExecutionContext context)
		{
			// Runs only for a file new to Dropbox (CurrentRev null) or when CurrentRev differs
			// from the revision FileState records for Path.
			if (!IsEffective(context.FileState))
			{
				context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.None);
				return;
			}

			context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.Uploading);
			try
			{
				// The < test relies on enum order: once a job is at Renamed or later, the rename
				// is not repeated.
				if (OldPath != Path && UploadState < UpdateRemoteFileState.Renamed)
				{
					// The temp name is derived from the new Path; for example, Sets/b.gridset
					// gives Sets/b.gridsetrename.
					var tempRenameRemotePath = System.IO.Path.ChangeExtension(Path, ".gridsetrename").ToDropboxPath();
					if (UploadState == UpdateRemoteFileState.NotStarted)
					{
						context.DropboxClient.RenameFile(OldPath.ToDropboxPath(), tempRenameRemotePath, context.CancellationToken).Wait(context.CancellationToken);
						// Recording RenamedTemp right after the first rename lets a rerun skip
						// straight to the second rename.
						UploadState = UpdateRemoteFileState.RenamedTemp;
					}
					if (UploadState == UpdateRemoteFileState.RenamedTemp)
					{
						var task = context.DropboxClient.RenameFile(tempRenameRemotePath, Path.ToDropboxPath(), context.CancellationToken);
						task.Wait(context.CancellationToken);
						UploadState = UpdateRemoteFileState.Renamed;
						// The revision produced by the rename becomes the CurrentRev later passed
						// to the commit.
						CurrentRev = task.Result.Rev;
						RemoteMetadata = DropboxMetadata.FromMetadata(task.Result);
						context.FileState.SetRemoteMetadata(RemoteMetadata);
					}
				}

				// Rename-only jobs stop here, and the finally block still clears the sync state.
				if (OnlyRequiresRename)
					return;

				if (UploadState != UpdateRemoteFileState.Uploaded)
				{
					// Uploading should not be concurrent with a local change, because an ensuing remote change could cause the uploaded version to be partly this version, and partly the next version.
					// That's generally a good thing for other failures (network error or application crash) because Dropbox can resume from where the previous upload left off,
					// especially over a poor network connection, but not under the above scenario.
					GlobalReadWriteLock.Acquire().Dispose();

					using (Stream fileStream = context.GridSetFolder.GetEntry(Path)?.Read())
					{
						// With no local entry, nothing is uploaded and UploadState is left
						// unchanged.
						if (fileStream == null)
							return;

						// Cancellation also disposes the stream being sent.
						context.CancellationToken.Register(fileStream.Dispose);

						// A fresh session starts both for untouched jobs and for jobs that have
						// just finished renaming.
						if (UploadState == UpdateRemoteFileState.NotStarted || UploadState == UpdateRemoteFileState.Renamed)
						{
							var directory = System.IO.Path.GetDirectoryName(Path);
							// For files in a subfolder the parent folder is created first;
							// root-level files skip this.
							if (!string.IsNullOrEmpty(directory))
								context.DropboxClient.CreateFolder(directory.ToDropboxPath());

							Logger.Instance.InfoFormat("Starting UploadFile. CurrentRev = {0}.", CurrentRev);

							var startUploadTask = context.DropboxClient.StartUploadFile(Path.ToDropboxPath(), fileStream, context.CancellationToken);
							startUploadTask.Wait(context.CancellationToken);
							UploadResponse = startUploadTask.Result;
							UploadId = UploadResponse.SessionId;
							UploadState = UpdateRemoteFileState.Uploading;

							Logger.Instance.InfoFormat("Started uploading file. UploadId = {0}.", UploadId);
						}

						if (UploadState == UpdateRemoteFileState.Uploading)
						{
							context.CancellationToken.ThrowIfCancellationRequested();
							// Offset counts the bytes the session has accepted. For a 10,000-byte
							// file at Offset 4,000, ContinueUploadFile is called until Offset
							// reaches 10,000, and a resumed Uploading job continues from its
							// stored cursor.
							while (UploadResponse.Offset < (ulong)fileStream.Length)
							{
								Logger.Instance.InfoFormat("Uploading file data. UploadId = {0}, Offset = {1}.", UploadId, UploadResponse.Offset);
								var continueUploadTask = context.DropboxClient.ContinueUploadFile(Path.ToDropboxPath(), fileStream, UploadResponse, context.CancellationToken);
								continueUploadTask.Wait(context.CancellationToken);
								UploadResponse = continueUploadTask.Result;
							}

							// Once the job is marked Uploaded, a rerun skips the upload branch and
							// repeats only the commit.
							UploadState = UpdateRemoteFileState.Uploaded;

							Logger.Instance.InfoFormat("Uploaded file data. UploadId = {0}.", UploadId);
						}
					}
				}

				if (UploadState == UpdateRemoteFileState.Uploaded)
				{
					// Regardless of cancellation, we want commit to occur so we don't leave a partial upload
					var cancellationToken = CancellationToken.None;

					// CurrentRev, which is null for a new file, goes to the commit together with
					// the manager and the final cursor.
					var commitUploadTask = context.DropboxClient.CommitUploadFile(Path.ToDropboxPath(), CurrentRev, context.DropboxManager, UploadResponse, cancellationToken);
					commitUploadTask.Wait(cancellationToken);
					var fileNameChanged = !commitUploadTask.Result.Name.Equals(System.IO.Path.GetFileName(Path), StringComparison.OrdinalIgnoreCase);	// Dropbox ignores things like illegal characters
					RemoteMetadata = fileNameChanged ? null : DropboxMetadata.FromMetadata(commitUploadTask.Result);

					Logger.Instance.InfoFormat("Finished UploadFile. New revision = {0}, Name = {1}", commitUploadTask.Result.Rev, commitUploadTask.Result.Name);

					var fileMetadata = context.FileState.GetMetadata(Path);
					// Resets UtcDateLocallyDeleted to default(DateTime) in the recorded metadata
					// for Path.
					fileMetadata.UtcDateLocallyDeleted = default(DateTime);
					context.FileState.SetMetadata(fileMetadata);
				}
			}
			finally
			{
				// Runs on every exit, including early returns, cancellation and failed calls.
				context.DropboxManager.RaiseRemoteFileEvent(Path, FileSyncState.None);
			}
		}

		public override void OnRemoveFromQueue(JobExecutionContext context)
		{
			// Null metadata, as after a commit whose returned name differs from Path, leaves
			// FileState untouched.
			if (RemoteMetadata != null)
				context.FileState.SetRemoteMetadata(RemoteMetadata);
		}

		internal bool IsEffective(FileState fileState)
		{
			return (CurrentRev == null || (CurrentRev != fileState.GetRev(Path)));
		}
	}
}
