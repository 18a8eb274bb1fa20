namespace SyreVan.Grids.Grid3.Framework.Services
{
	/// <summary>
	/// Defines a mechanism that posts to various sharing services.
	/// </summary>
	public interface IShareService
	{
		void Share(object objectToShare);
	}
}
