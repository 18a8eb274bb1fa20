/*
 * Holds two unrelated helpers. ID3TagUtility reads and replaces the user-defined text frames of an
 * MP3's ID3v2 tag using TagLib, and FileExtensionInfo pairs lower-cased file extensions with a
 * display name. Neither tag method lets an exception escape; each logs it instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TagLib.Id3v2;
using TagLib;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public static class ID3TagUtility
    {
        /// <summary>
        /// Returns a map from frame description to its first text value, or null when anything
        /// fails.
        /// </summary>
        public static IReadOnlyDictionary<string, string> ReadUserDefinedTags(Stream stream)
        {
            try
            {
                // This using disposes the caller's stream once reading ends, whether it succeeds
                // or throws.
                using (stream)
                {
                    // Capacity comes from stream.Length, so the source must report a length;
                    // TagLib then parses the in-memory copy, not the source.
                    using (var memStream = new MemoryStream((int)stream.Length))
                    {
                        stream.CopyTo(memStream);
                        // The '.mp3' name picks TagLib's MP3 parser; the same MemoryStream is
                        // passed as both read and write stream.
                        using (var tagLibFile = TagLib.File.Create(new StreamFileAbstraction(".mp3", memStream, memStream)))
                        {
                            // If no ID3v2 tag exists, an empty Tag stands in, so the result is an
                            // empty map and not null.
                            var tag = tagLibFile.GetTag(TagTypes.Id3v2) as TagLib.Id3v2.Tag ?? new TagLib.Id3v2.Tag();
                            // Grouping by description keeps ToDictionary from meeting a duplicate
                            // key. Two frames described 'voice' with texts ['a'] and ['b'] give
                            // voice -> 'a', and a group with no text gives null.
                            return tag.OfType<UserTextInformationFrame>()
                                .GroupBy(t => t.Description)
                                .ToDictionary(t => t.Key, t => t.SelectMany(i => i.Text).FirstOrDefault());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Failed to read mp3 tags: {0}", ex);
                // Null, not an empty map, is what marks a failure to callers.
                return null;
            }
        }

        /// <summary>
        /// Edits the supplied stream in place, removing every user-defined text frame before it
        /// adds the new ones.
        /// </summary>
        public static void WriteUserDefinedTags(Stream stream, IEnumerable<string> tags)
        {
            try
            {
                // The same stream serves TagLib for both reading and writing.
                using (var tagLibFile = TagLib.File.Create(new StreamFileAbstraction(".mp3", stream, stream)))
                {
                    // Passing true asks TagLib to create an ID3v2 tag when the file has none.
                    var tag = tagLibFile.GetTag(TagTypes.Id3v2, true) as TagLib.Id3v2.Tag;
                    // ToList takes a copy first, so frames are removed without changing the
                    // collection being iterated.
                    foreach (var frame in tag.OfType<UserTextInformationFrame>().ToList()) tag.RemoveFrame(frame);
                    // Each entry splits at its first '=' only, so 'a=b=c' becomes key 'a' and
                    // value 'b=c'. Entries with no '=' give one part and are skipped.
                    foreach (var newTag in tags.Select(t => t.Split(new[] { '=' }, 2)).Where(t => t.Length == 2))
                    {
                        // The key becomes the frame description and the value its single text
                        // entry.
                        tag.AddFrame(new UserTextInformationFrame(newTag[0]) { Text = new[] { newTag[1] } });
                    }

                    // Save writes the rebuilt tag back into the stream.
                    tagLibFile.Save();
                }
            }
            catch (Exception ex)
            {
                // After logging, the method returns normally and the caller gets no exception.
                Logger.Instance.Error($"Failed to write id3 tags - {ex}");
            }
        }
    }

    /// <summary>
    /// Holds one or more extensions, each checked to start with '.' and lower-cased, together with
    /// a display name for them.
    /// </summary>
    public struct FileExtensionInfo
    {
        private readonly List<string> _extensions;
        private readonly string _displayName;

        public IEnumerable<string> Extensions => _extensions;

        public string DisplayName => _displayName;

        /// <summary>
        /// The display name is the extension without its first character, upper-cased, plus the
        /// translated 'Files': '.mp3' gives 'MP3 Files'.
        /// </summary>
        public FileExtensionInfo(string extension)
            : this(extension, extension.Substring(1).ToUpperInvariant() + " " + StringTranslator.T("Files", "File Extensions"))
        {
        }

        public FileExtensionInfo(string extension, string displayName)
            : this(new[] { extension }, displayName)
        {
        }

        /// <summary>
        /// Every other constructor chains into this one, so all extensions pass the same checks.
        /// </summary>
        public FileExtensionInfo(IEnumerable<string> extensions, string displayName)
        {
            _extensions = new List<string>();
            foreach (var extension in extensions)
            {
                // The first extension without a leading '.' ends construction with
                // ArgumentException.
                if (!extension.StartsWith("."))
                {
                    throw new ArgumentException("Extension must start with '.'");
                }
                // Extensions are stored lower-cased, so '.MP3' is kept as '.mp3'; the display name
                // is kept as given.
                _extensions.Add(extension.ToLowerInvariant());
            }
            _displayName = displayName;
        }
    }
}
