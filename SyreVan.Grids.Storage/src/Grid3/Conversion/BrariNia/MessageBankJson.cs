/*
 * Plain data types that Newtonsoft.Json fills from a message bank's JSON file. The file holds a
 * list of recorded messages, each with file details, an optional transcription and category tags
 * given as named objects.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.Text.MessageBanking;

namespace SyreVan.Grids.Storage.Grid3.Conversion.BrariNia
{
    public class MessageBankJson
    {
        public List<RecordedMessage> RecordedMessages { get; set; }
    }

    public class RecordedMessage
    {
        public string Id { get; set; }
        /// <summary>
        /// The zip importer compares this by exact, case-sensitive equality with archive entry
        /// names.
        /// </summary>
        public string FileName { get; set; }
        public string FileContentMd5 { get; set; }

        public string Label { get; set; }
        public bool TranscribeFileWhenUploaded { get; set; }

        public Transcription Transcription { get; set; }
        public Tag[] Tags { get; set; }
        /// <summary>
        /// Length and both timestamps stay as raw strings; nothing here parses them.
        /// </summary>
        public string Length { get; set; }
        public string LastModified { get; set; }
        public string CreatedTime { get; set; }
    }

    public class Transcription
    {
        public string Text { get; set; }
        public string Source { get; set; }
        public double Confidence { get; set; }
        public bool Verified { get; set; }
        public string State { get; set; }
    }

    public class Tag
    {
        public string Name { get; set; }
    }
}
