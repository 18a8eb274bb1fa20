/*
 * Makes a collection of replacement pairs act as a dictionary keyed by normalised text. Every
 * insert or set normalises Text and trims Replacement, and every lookup normalises its argument
 * the same way. Overriding NormaliseKey therefore changes both sides at once. Lookups are linear
 * scans, and duplicate keys added directly are kept, with the first match winning.
 */
using SyreVan.Text.TextProcessing.TextReplacement;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class TextReplacementDictionary : Collection<TextReplacement>, IWordReplacer
    {
        /// <summary>
        /// Null or empty input gives an empty string; anything else is trimmed, so "  cat " becomes
        /// "cat".
        /// </summary>
        public virtual string NormaliseKey(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Trim();
            }

            return string.Empty;
        }

        protected override void SetItem(int index, TextReplacement item)
        {
            // This changes the caller's own item, so its Text and Replacement differ after it is
            // stored.
            item.Text = NormaliseKey(item.Text);
            item.Replacement = item.Replacement?.Trim();
            base.SetItem(index, item);
        }

        protected override void InsertItem(int index, TextReplacement item)
        {
            item.Text = NormaliseKey(item.Text);
            item.Replacement = item.Replacement?.Trim();
            base.InsertItem(index, item);
        }

        public string this[string text]
        {
            get
            {
                var existing = this.FirstOrDefault(x => x.Text == NormaliseKey(text));
                if (existing == null)
                {
                    return null;
                }

                return existing.Replacement;
            }
            set
            {
                var existing = this.FirstOrDefault(x => x.Text == NormaliseKey(text));
                if (existing == null)
                {
                    Add(new TextReplacement() {Text = text, Replacement = value});
                }
                else
                {
                    // Trimmed here because updating an existing entry bypasses SetItem and
                    // InsertItem.
                    existing.Replacement = value?.Trim();
                }
            }
        }

        public void Remove(string text)
        {
            var existing = this.FirstOrDefault(x => x.Text == NormaliseKey(text));
            if (existing != null)
            {
                base.Remove(existing);
            }
        }

        public string GetReplacementWord(string original)
        {
            return this[original];
        }
    }
}
