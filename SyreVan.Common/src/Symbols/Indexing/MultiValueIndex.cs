using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.IO;

namespace SyreVan.Symbols.Indexing
{
    /// <summary>An index from a key (a word, a category, an old reference) to its values, read from a .pix file.</summary>
    public class MultiValueIndex
    {
        private readonly Dictionary<string, List<string>> _values;

        public MultiValueIndex()
            : this(null)
        {
        }

        public MultiValueIndex(IArchiveEntry entry, string cultureName = null, bool ignoreCase = true, IEqualityComparer<string> comparer = null)
        {
            Comparer = comparer ?? IndexReader.CreateComparer(cultureName, ignoreCase);
            _values = new Dictionary<string, List<string>>(Comparer);
            foreach (string[] line in IndexReader.ReadLines(entry))
            {
                Add(line[0], line.Skip(1).Where(v => v.Length > 0));
            }
        }

        public IEqualityComparer<string> Comparer { get; }

        internal void Add(string key, IEnumerable<string> values)
        {
            if (!_values.TryGetValue(key, out List<string> list))
            {
                _values[key] = list = new List<string>();
            }
            list.AddRange(values);
        }

        public bool ContainsKey(string key)
        {
            return key != null && _values.ContainsKey(key);
        }

        /// <summary>The key's values, none when the key is not in the index.</summary>
        public IEnumerable<string> Values(string key)
        {
            return key != null && _values.TryGetValue(key, out List<string> list) ? list : Enumerable.Empty<string>();
        }

        public IEnumerable<string> GetAllKeys()
        {
            return _values.Keys;
        }
    }
}
