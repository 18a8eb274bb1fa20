/*
 * Turns the downloaded voice records kept by the inherited cache manager into installed
 * SpeechVoiceInfo objects, split into generic and personalised sets. It also tells whether an
 * available generic voice with a given id and version counts as new.
 */
using SyreVan.Grids.Storage.Grid3.VoiceProviderCache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Framework.Speech.MelmeDex
{
    public class CachedMelmeDexVoiceManagerWrapper : DownloadedVoicesCacheManager
    {
        /// <summary>
        /// Window used by IsVoiceNew, measured back from the current UTC time.
        /// </summary>
        private const int NewVoiceTimeSpaninDays = 30;

        public IEnumerable<SpeechVoiceInfo> GetDownloadedGenericVoicesInfo()
        {
            // Filtering and mapping are deferred, so each enumeration builds fresh SpeechVoiceInfo
            // objects.
            return GetDownloadedVoices()
                .Where(x => !x.IsPersonalisedVoice)
                .Select(v => PopulateSpeechVoiceInfo(v));

        }

        /// <summary>
        /// True when any available non-personalised voice matches both id and version and was last
        /// accessed within 30 days; for example, an access 29 days ago passes and one 31 days ago
        /// fails.
        /// </summary>
        public bool IsVoiceNew(string voiceId, int version)
        {
            return GetAvailableVoices().Any(x => !x.IsPersonalisedVoice && x.Id == voiceId && x.Version == version
            && x.LastAccessTimestamp >= DateTime.UtcNow.Subtract(TimeSpan.FromDays(NewVoiceTimeSpaninDays)));
        }

        public IEnumerable<SpeechVoiceInfo> GetDownloadedPersonalisedVoicesInfo()
        {
            return GetDownloadedVoices()
            .Where(x => x.IsPersonalisedVoice)
            .Select(v => PopulateSpeechVoiceInfo(v));
        }

        /// <summary>
        /// Both callers pass only downloaded records, so every result is marked Installed and fully
        /// licensed with a zero value. Locale is copied into Language.
        /// </summary>
        private static SpeechVoiceInfo PopulateSpeechVoiceInfo(DownloadableVoicesInfo v)
        {
            return new SpeechVoiceInfo(() => new Licence(LicenceStates.FullyLicensed, 0))
            {
                Name = v.Name,
                Age = v.Age,
                Gender = v.Gender,
                Language = v.Locale,
                ProductKey = v.ProductKey,
                Id = v.Id,
                LongName = v.LongName,
                PreviewUrl = v.PreviewUrl,
                Description = v.Description,
                CanChangeSpeed = v.CanChangeSpeed,
                CanChangePitch = v.CanChangePitch,
                IsPersonalisedVoice = v.IsPersonalisedVoice,
                Status = DownloadStatus.Installed,
                UseSpeechProviderDownload = true,
                Version = v.Version
            };
        }
    }
}
