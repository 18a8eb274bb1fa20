namespace SyreVan.Grids.Grid3.Framework.Platform
{
	/// <summary>
	/// Designates a service that opens a URL in a browser
	/// </summary>
	public interface IUrlOpener
	{
		void OpenUrl(string url);
	}
}
