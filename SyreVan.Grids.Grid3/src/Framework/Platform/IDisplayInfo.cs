namespace SyreVan.Grids.Grid3.Framework.Platform
{
	/// <summary>
	/// Defines a mechanism for reading the current device's display settings.
	/// </summary>
	public interface IDisplayInfo
	{
		int Width { get; }

		int Height { get; }

		bool RotateImage180 { get; }
	}
}
