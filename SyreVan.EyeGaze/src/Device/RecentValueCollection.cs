/*
 * Keeps timestamped values in the order they were added and drops those older than MaxPointAge,
 * measured against a time the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Device
{
    public class RecentValueCollection<T>
    {
        /// <summary>
        /// Subclasses read this list directly; each pair holds a value and the time it was added.
        /// </summary>
        protected readonly List<KeyValuePair<T, DateTime>> _previousPairs = new List<KeyValuePair<T, DateTime>>();

        public TimeSpan MaxPointAge { get; set; }

        public bool Any
        {
            get { return _previousPairs.Any(); }
        }

        public T Last
        {
            // Last throws on an empty collection, so check Any first or use LastOrDefault.
            get { return _previousPairs.Last().Key; }
        }

        public T LastOrDefault(T defaultValue)
        {
            return !Any ? defaultValue : Last;
        }

        public IEnumerable<T> Items
        {
            get { return _previousPairs.Select(pair => pair.Key); }
        }

        public void AddValue(T value, DateTime timeStamp)
        {
            _previousPairs.Add(new KeyValuePair<T, DateTime>(value, timeStamp));
        }

        public void RemoveOldValues(DateTime timeStamp)
        {
            var removeIndex = 0;

            // Removal scans from the front and stops at the first entry that is young enough, so
            // it relies on values being added in time order. With MaxPointAge 200 ms and a time of
            // 1000, entries stamped 700 and 790 are removed and 850 stays; an entry exactly 200 ms
            // old is kept.
            while (removeIndex < _previousPairs.Count &&
                   (timeStamp - _previousPairs[removeIndex].Value) > MaxPointAge)
            {
                ++removeIndex;
            }

            _previousPairs.RemoveRange(0, removeIndex);
        }
    }
}
