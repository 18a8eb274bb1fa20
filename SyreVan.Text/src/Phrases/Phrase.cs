/*
 * Holds a phrase's id, usage count and weight with serialized content that is turned into a
 * TextBase only when first read, after which the serialized string is dropped. Content also runs
 * the supplied symbol-population callback once, passing the deserialized content and the id,
 * before returning it. Text reads the same content without running that callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.Phrases
{
    public class Phrase
    {
        /// <summary>
        /// Matches runs of non-whitespace between word boundaries, and the optional group takes one
        /// more character when the two characters before it are a dot and a word character.
        /// </summary>
        private static readonly Regex WordSplitRegex = new Regex(@"((\b[^\s]+\b)((?<=\.\w).)?)");

        public Phrase(int id, string serializedContent, int usageCount, double weight,
            Action<TextBase, int> populateDataSymbols)
        {
            if (serializedContent == null) throw new ArgumentNullException();
            _serializedContent = serializedContent;
            _populateDataSymbols = populateDataSymbols;

            Id = id;
            UsageCount = usageCount;
            Weight = weight;
        }

        public static IEnumerable<string> GetWords(string text)
        {
            // Empty matches are dropped and repeated words are returned once; Distinct here
            // compares case-sensitively.
            return WordSplitRegex.Matches(text).Cast<Match>().Select(x => x.Value).Where(t => t.Length > 0)
                .Distinct();
        }

        public int Id { get; }

        public int UsageCount { get; }
        private string _serializedContent;
        private TextBase _content;
        private Action<TextBase, int> _populateDataSymbols;

        public double Weight { get; }

        public string Text => ContentInternal.Text;

        private TextBase ContentInternal
        {
            get
            {
                // A null deserialization result is replaced by an empty TextBase so later reads
                // don't retry, and clearing the serialized string means this branch runs at most
                // once.
                if (_content == null)
                {
                    _content = TextBaseDeserializer.Deserialize(_serializedContent);
                    if (_content == null)
                    {
                        _content = TextBase.FromString(string.Empty);
                    }

                    _serializedContent = null;
                }

                return _content;
            }
        }

        public TextBase Content
        {
            get
            {
                // The callback is cleared after its first run, so symbols are populated at most
                // once per phrase; reading Text first does not trigger it.
                if (_populateDataSymbols != null)
                {
                    _populateDataSymbols(ContentInternal, Id);
                    _populateDataSymbols = null;
                }

                return ContentInternal;
            }
        }

    }
}
