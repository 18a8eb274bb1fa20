namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	/// <summary>
	/// Enumeration of state transitions for an updated remote file.
	/// The states are listed in the order in which they must occur.
	/// This order is important.
	/// </summary>
	public enum UpdateRemoteFileState
	{
		/// <summary>
		/// Have not yet commencing updating the remote file.
		/// </summary>
		NotStarted,

		/// <summary>
		/// The original remote file has been renamed to a temporary name.
		/// </summary>
		RenamedTemp,

		/// <summary>
		/// The remote file has been renamed to its new name.
		/// </summary>
		Renamed,

		/// <summary>
		/// The remote file is being uploaded.
		/// </summary>
		Uploading,

		/// <summary>
		/// The remote file has been uploaded.
		/// </summary>
		Uploaded
	}
}
