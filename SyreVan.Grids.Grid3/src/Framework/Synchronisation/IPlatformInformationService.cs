/*
 * Provides a unique ID string and creates OnlineGridsDevice instances.
 */
namespace SyreVan.Grids.Grid3.Framework.Synchronisation
{
	using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

	public interface IPlatformInformationService
	{
		string UniqueId { get; }

		OnlineGridsDevice CreateOnlineGridsDevice();
	}
}
