using System;
using System.IO;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	[System.Diagnostics.DebuggerDisplay("{Description}")]
	public abstract class SynchronisationJob : KeepsUnknownNodesBase
	{
		public abstract string Description { get; }

		public string Path { get; set; }

		public bool IsGridSetsInfo
		{
			get
			{
				return System.IO.Path.GetFileName(Path) == "GridSetsInfo.info";
			}
		}

		public bool IsGridSet
		{
			get
			{
				return SyncFileFilter.IsGridSet(Path);
			}
		}

		/// <summary>
		/// Returns true if the change would overwrite the file being changed.
		/// Cannot check files that don't exist (added or renamed)
		/// </summary>
		public bool IsSupersededByLocalChangesTo(string path)
		{
			return Path.Equals(path, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Called when job has completed execution, but before it has been removed from the queue.
		/// </summary>
		public virtual void OnRemoveFromQueue(JobExecutionContext context)
		{
		}
	}
}
