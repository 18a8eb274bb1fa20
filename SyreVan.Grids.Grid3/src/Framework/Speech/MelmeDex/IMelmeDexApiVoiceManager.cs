/*
 * Returns the generic voices for a locale as one string.
 */
namespace SyreVan.Grids.Grid3.Framework.Speech.MelmeDex
{
	public interface IMelmeDexApiVoiceManager
	{
		string GetGenericVoices(string locale);
	}
}
