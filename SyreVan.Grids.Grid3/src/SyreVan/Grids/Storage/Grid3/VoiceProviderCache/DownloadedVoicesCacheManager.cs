namespace SyreVan.Grids.Storage.Grid3.VoiceProviderCache
{
    /// <summary>The voices downloaded from a voice provider, and those it offers, as last recorded.</summary>
    public class DownloadedVoicesCacheManager
    {
        public VoiceProviderDownloads Downloads { get; set; } = new VoiceProviderDownloads();

        public IEnumerable<DownloadableVoicesInfo> GetDownloadedVoices() => Downloads.DownloadedVoices;

        public IEnumerable<DownloadableVoicesInfo> GetAvailableVoices() => Downloads.AvailableVoices;
    }
}
