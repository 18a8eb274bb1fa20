/*
 * Declares a service for sound and media import. It covers the audio, video and picture file
 * extensions, voice ID lookup, MP3 conversion and duration, and updating desired voices from user
 * settings.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Collections.Generic;
using System.IO;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    #region Interfaces

    public interface ISoundImportService
    {
        #region Properties

        IEnumerable<FileExtensionInfo> AudioFileExtensions { get; }

        IEnumerable<FileExtensionInfo> VideoFileExtensions { get; }

        IEnumerable<FileExtensionInfo> PictureFileExtensions { get; }

        #endregion Properties

        #region Methods

        string GetGrid3VoiceId(string grid2VoiceName);

        /// <summary>
        /// id3tags is optional and defaults to null, so callers may leave out tags entirely.
        /// </summary>
        FileData GetMp3(FileData original, IDictionary<string, List<string>> id3tags = null);

        /// <summary>
        /// Returns a nullable TimeSpan, so callers must handle the case of no duration. The
        /// overload below takes a stream instead of a path.
        /// </summary>
        System.TimeSpan? GetMp3Duration(string filePath);

        System.TimeSpan? GetMp3Duration(Stream stream);

        void UpdateDesiredVoices(UserSettings userSettings);

        #endregion Methods
    }

    #endregion Interfaces
}
