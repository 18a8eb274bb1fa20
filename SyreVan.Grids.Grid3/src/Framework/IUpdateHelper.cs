namespace SyreVan.Grids.Grid3.Framework
{
	/// <summary>
	/// Defines a mechanism that corrects issues specific to updates.
	/// </summary>
	public interface IUpdateHelper
	{
		/// <summary>
		/// Ensures a marker file exists.
		/// </summary>
		/// <returns><c>true</c> if file was created; otherwise, <c>false</c>.</returns>
		bool EnsureMarkerFile(string markerFile);
	}
}
