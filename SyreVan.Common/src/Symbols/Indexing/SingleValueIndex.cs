using System.Collections.Generic;
using SyreVan.IO;

namespace SyreVan.Symbols.Indexing
{
    /// <summary>An index from a key to one value (a symbol's caption, a sound's name, a redirected language), read from a .pix file.</summary>
    public class SingleValueIndex
    {
        private readonly Dictionary<string, string> _values;

        public SingleValueIndex()
            : this(null)
        {
        }

        public SingleValueIndex(IArchiveEntry entry, string cultureName = null, bool ignoreCase = true)
        {
            Comparer = IndexReader.CreateComparer(cultureName, ignoreCase);
            _values = new Dictionary<string, string>(Comparer);
            foreach (string[] line in IndexReader.ReadLines(entry))
            {
                if (line.Length > 1)
                    Add(line[0], line[1]);
            }
        }

        public IEqualityComparer<string> Comparer { get; }

        /// <summary>Keeps the first value given for a key.</summary>
        internal void Add(string key, string value)
        {
            if (!_values.ContainsKey(key))
                _values.Add(key, value);
        }

        /// <summary>The key's value, or null when the key is not in the index.</summary>
        public string Value(string key)
        {
            return key != null && _values.TryGetValue(key, out string value) ? value : null;
        }
    }
}
