namespace SyreVan.Grids.Grid3.Framework.Services
{
	/// <summary>
	/// Defines the outcome of importing a file.
	/// </summary>
	public enum FileImportStatus
	{
		Success = 0,
		FailedNoUserSelected = 1,
		Failed = 2,
	}
}
