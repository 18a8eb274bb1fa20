/*
 * Exposes one read-only flag for filtering MelmeDex generic voices.
 */
namespace SyreVan.Grids.Grid3.Framework.Storage
{
	public interface IConfigurationManager
	{
		bool MelmeDexFilterGenericVoices { get; }
	}
}
