/*
 * Holds one recorded phrase: its transcript, a normalized copy used for matching, the path of its
 * MP3 and its category tags. The first constructor builds the normalized copy by trimming the
 * transcript, collapsing whitespace, passing it through Characters.RemoveIgnoredDiacritics,
 * dropping punctuation and collapsing whitespace again. The second constructor takes values that
 * were already stored, plus an Id and a callback that is asked for the tags only when CategoryTags
 * is first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SyreVan.Text.MessageBanking
{
    public class RecordingItem
    {
        public const string UnencryptedZipExtension = ".zip";
        public const string EncryptedZipExtension = ".zipx";

        private Func<int, IEnumerable<string>> _populateTags;
        private IList<string> _categoryTags;

        public int Id { get; }

        public string Transcript { get; }
        public string TranscriptNoPunctuation { get; }

        public string Mp3FileName { get; }
        /// <summary>
        /// Reads the extension of the directory part, not of the file. For "a/b.zipx/c.mp3" the
        /// directory is "a/b.zipx", so IsEncrypted and IsInZip are both true; for "a/b.zip/c.mp3"
        /// only IsInZip is true.
        /// </summary>
        public bool IsInZip { get { return IsEncrypted || string.Equals(Path.GetExtension(Path.GetDirectoryName(Mp3FileName)), UnencryptedZipExtension, StringComparison.CurrentCultureIgnoreCase); } }
        public bool IsEncrypted { get { return string.Equals(Path.GetExtension(Path.GetDirectoryName(Mp3FileName)), EncryptedZipExtension, StringComparison.CurrentCultureIgnoreCase); } }

        public IEnumerable<string> CategoryTags
        {
            get
            {
                // Filled once: the callback is called with Id, its result is copied to a list and
                // the callback is dropped, so later reads reuse that list. With neither a callback
                // nor tags, the result is an empty list.
                if (_categoryTags == null)
                {
                    if (_populateTags != null)
                        _categoryTags = new List<string>(_populateTags(Id));
                    else
                        _categoryTags = new List<string>();
                    _populateTags = null;
                }
                return _categoryTags;
            }
        }
        public string Label { get; }

        public RecordingItem(string transcript, string mp3FileName = null, IEnumerable<string> categoryTags = null, string label = null)
        {
            Transcript = ReplaceMultipleSpaces(transcript.Trim());
            TranscriptNoPunctuation = Characters.RemoveIgnoredDiacritics(Transcript, false);
            TranscriptNoPunctuation = RemovePunctuation(TranscriptNoPunctuation);
            TranscriptNoPunctuation = ReplaceMultipleSpaces(TranscriptNoPunctuation);
            Mp3FileName = mp3FileName;
            if (categoryTags!=null)
                _categoryTags = categoryTags.ToList();
            Label = label;
        }

        /// <summary>
        /// Nothing is normalized here apart from trimming, so transcriptNoPunc must already be in
        /// the form the first constructor would produce.
        /// </summary>
        public RecordingItem(int id, string transcript, string transcriptNoPunc, string mp3FileName, Func<int, IEnumerable<string>> populateTags, string label)
        {
            Id = id;
            Transcript = transcript.Trim();
            TranscriptNoPunctuation = transcriptNoPunc;
            Mp3FileName = mp3FileName;
            _populateTags = populateTags;
            Label = label;
        }

        public static string RemovePunctuation(string transcript)
        {
            var sb = new StringBuilder();
            foreach (var c in transcript)
            {
                if (!Characters.IsPunctuation(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string ReplaceMultipleSpaces(string transcript)
        {
            // \s+ also matches tabs and newlines, so "a \t\n b" becomes "a b".
            return System.Text.RegularExpressions.Regex.Replace(transcript, @"\s+", " ");
        }
    }
}
