/*
 * LINQ helpers. DistinctBy filters a sequence by a derived key, and ContainsAll tests whether one
 * sequence includes every item of another; each takes an optional equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Framework
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Returns all items making sure the same key is not repeated twice.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer = null)
        {
            // Because this method is an iterator, these argument checks run only when enumeration
            // begins, not at the call.
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (keySelector == null) throw new ArgumentNullException(nameof(keySelector));
            // A null comparer gives the key type's default equality. HashSet.Add returns false for
            // a key already seen, so the first element with each key wins: keys 1, 2, 1 keep the
            // first and second elements.
            var knownKeys = new HashSet<TKey>(comparer);
            foreach (var element in source)
                if (knownKeys.Add(keySelector(element)))
                    yield return element;
        }

        /// <summary>
        /// Tests to see if a collection contains all items in another collection.
        /// </summary>
        public static bool ContainsAll<TSource>(this IEnumerable<TSource> source, IEnumerable<TSource> items, IEqualityComparer<TSource> comparer = null)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (items == null) throw new ArgumentNullException(nameof(items));
            // An empty items sequence gives true. Each item rescans source, so the cost grows with
            // the product of both lengths.
            return items.All(item => source.Contains(item, comparer));
        }
    }
}
