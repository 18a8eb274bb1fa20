namespace SyreVan.Grids.Grid3.Framework.Speech
{
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public interface IVoiceManager : IMaintenanceNotifier
	{
		IEnumerable<SpeechVoiceInfo> DownloadedVoices();

		void DownloadGenericVoiceFile(SpeechVoiceInfo voice);

		void DownloadPersonalisedVoiceFile(SpeechVoiceInfo voice, string username, string password);

		VoiceStatusInfo GetPersonalisedVoicesInfo(string username, string password);

		void RefreshVoices();

		/// <summary>
		/// Gets a collection of speech voices and syncs them with differences found in the speech engines
		/// </summary>
		Task<IEnumerable<SpeechVoiceInfo>> GetVoices();
	}
}
