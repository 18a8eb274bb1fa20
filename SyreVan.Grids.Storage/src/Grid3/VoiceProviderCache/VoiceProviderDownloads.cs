/*
 * Describes cached voice catalogue entries for XML storage. Each DownloadableVoicesInfo records
 * one voice's identity, locale, status, version, traits and capabilities, and
 * VoiceProviderDownloads keeps separate lists of downloaded and available entries.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SyreVan.Speech;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.VoiceProviderCache
{
    public class DownloadableVoicesInfo : KeepsUnknownNodesBase
    {
        public System.DateTime LastAccessTimestamp { get; set; }

        public string Name { get; set; }

        public string Locale { get; set; }

        public string Status { get; set; }

        public int Version { get; set; }

        public string Id { get; set; }

        public VoiceGender Gender { get; set; }

        public string PreviewUrl { get; set; }

        public VoiceAge Age { get; set; }

        public string Description { get; set; }

        public string ProductKey { get; set; }

        public string LongName { get; set; }

        public bool CanChangeSpeed { get; set; }

        public bool CanChangePitch { get; set; }

        public bool IsPersonalisedVoice { get; set; }
    }

    public class VoiceProviderDownloads : KeepsUnknownNodesBase
    {
        [XmlArray]
        [XmlArrayItem(typeof(DownloadableVoicesInfo))]
        public Collection<DownloadableVoicesInfo> DownloadedVoices { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(DownloadableVoicesInfo))]
        public Collection<DownloadableVoicesInfo> AvailableVoices { get; set; }

        public VoiceProviderDownloads()
        {
            // Both lists start empty rather than null, so a fresh instance can be enumerated or
            // added to without null checks.
            DownloadedVoices = new Collection<DownloadableVoicesInfo>();
            AvailableVoices = new Collection<DownloadableVoicesInfo>();
        }
    }
}
