/*
 * The program's sound import: which audio, video and picture files it takes in, and recordings turned into
 * MP3 files with their ID3 tags (through TagLib). On the desktop other audio formats are transcoded to MP3 by
 * the operating system's media codecs; those can't be had here, so only MP3 files are taken in and any
 * other audio is refused (null, which importers count as failed). An older program's voice name is found among
 * the voices the program has installed, by the name their speech engines know them by.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SoundImportService : ISoundImportService
    {
        private const string Mp3Extension = ".mp3";

        private readonly Func<IEnumerable<(string Id, string LongName)>> _installedVoices;

        /// <param name="installedVoices">The voices the program has installed: each one's id and its name as its speech engine knows it.</param>
        public SoundImportService(Func<IEnumerable<(string Id, string LongName)>> installedVoices = null)
        {
            _installedVoices = installedVoices;
        }

        public IEnumerable<FileExtensionInfo> AudioFileExtensions { get; } = new[]
        {
            new FileExtensionInfo(Mp3Extension), new FileExtensionInfo(".wav"), new FileExtensionInfo(".wma"), new FileExtensionInfo(".m4a")
        };

        public IEnumerable<FileExtensionInfo> VideoFileExtensions { get; } = new[]
        {
            new FileExtensionInfo(".mp4"), new FileExtensionInfo(".wmv"), new FileExtensionInfo(".avi"), new FileExtensionInfo(".mov")
        };

        public IEnumerable<FileExtensionInfo> PictureFileExtensions { get; } = new[]
        {
            new FileExtensionInfo(new[] { ".jpg", ".jpeg" }, "JPEG"), new FileExtensionInfo(".png"), new FileExtensionInfo(".gif"), new FileExtensionInfo(".bmp"), new FileExtensionInfo(".emf"), new FileExtensionInfo(".wmf")
        };

        public string GetGrid3VoiceId(string grid2VoiceName) =>
            _installedVoices?.Invoke().FirstOrDefault(v => string.Equals(v.LongName, grid2VoiceName, StringComparison.OrdinalIgnoreCase)).Id;

        /// <summary>The recording as an MP3 file, with the given ID3 tags (user-defined text frames) in place of its own.</summary>
        public FileData GetMp3(FileData original, IDictionary<string, List<string>> id3tags = null)
        {
            if (original == null || !string.Equals(original.FileExtension, Mp3Extension, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Instance.WarnFormat("'{0}' is not an MP3 file and can't be transcoded here.", original?.FileName);
                return null;
            }

            if (id3tags == null || !id3tags.TryGetValue(MessageBankTagging.IDv3UserDefinedTag, out var tags))
            {
                return original;
            }

            using (var stream = new MemoryStream())
            {
                stream.Write(original.Data, 0, original.Data.Length);
                ID3TagUtility.WriteUserDefinedTags(stream, tags);
                return FileData.FromBytes(original.FileName, stream.ToArray());
            }
        }

        public TimeSpan? GetMp3Duration(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return GetMp3Duration(stream);
            }
        }

        public TimeSpan? GetMp3Duration(Stream stream)
        {
            try
            {
                using (var file = TagLib.File.Create(new StreamFileAbstraction(Mp3Extension, stream, stream)))
                {
                    return file.Properties.Duration;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WarnFormat("Failed to read an MP3 file's duration: {0}", ex.Message);
                return null;
            }
        }

        public void UpdateDesiredVoices(UserSettings userSettings)
        {
        }
    }
}
