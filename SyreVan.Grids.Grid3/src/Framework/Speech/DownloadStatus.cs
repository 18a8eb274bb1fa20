namespace SyreVan.Grids.Grid3.Framework.Speech
{
	/// <summary>
	/// Defines the state of available voice.
	/// </summary>
	public enum DownloadStatus
	{
		NotReady,
		NotDownloaded,
		NewNotDownloaded,
		Pending,
		Installed,
	}
}
