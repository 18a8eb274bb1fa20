/*
 * Adds List-style linear searches to IReadOnlyList. Each scans from index 0 and returns the first
 * matching index, or -1 when nothing matches or the list is empty.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class IReadOnlyListExtensions
    {
        public static int IndexOf<T>(this IReadOnlyList<T> list, T value)
        {
            int count = list.Count;
            // The default comparer uses IEquatable<T> where available and compares null items and
            // values without throwing.
            var comparer = EqualityComparer<T>.Default;
            for (var i = 0; i < count; i++)
            {
                var current = list[i];
                if (comparer.Equals(current, value))
                    return i;
            }

            return -1;
        }

        public static int FindIndex<T>(this IReadOnlyList<T> list, Func<T, bool> callback)
        {
            int count = list.Count;
            for (var i = 0; i < count; i++)
            {
                var current = list[i];
                if (callback(current))
                    return i;
            }

            return -1;
        }
    }
}
