/*
 * Maps integer priorities to values behind one lock. SortedDictionary orders keys ascending, so
 * PriorityValue returns the entry with the smallest key. On an empty map it returns default(T)
 * with priority 0, which looks the same as a stored priority 0; Any or Contains tell the two
 * apart.
 */
namespace SyreVan.Grids.Input.Util
{
    using System.Collections.Generic;
    using System.Linq;

    public class ConcurrentSortedDictionary<T>
    {
        private readonly object _lock = new object();
        private readonly SortedDictionary<int, T> _dictionary = new SortedDictionary<int, T>();

        public T PriorityValue()
        {
            lock (_lock)
            {
                return _dictionary.FirstOrDefault().Value;
            }
        }

        public T PriorityValue(out int priority)
        {
            lock (_lock)
            {
                var pair = _dictionary.FirstOrDefault();

                priority = pair.Key;
                return pair.Value;
            }
        }

        public bool Any()
        {
            lock (_lock)
            {
                return _dictionary.Any();
            }
        }

        public bool Contains(int priority)
        {
            lock (_lock)
            {
                return _dictionary.ContainsKey(priority);
            }
        }

        public bool Remove(int priority)
        {
            lock (_lock)
            {
                return _dictionary.Remove(priority);
            }
        }

        /// <summary>
        /// An existing entry at the same priority is overwritten.
        /// </summary>
        public void SetValue(int priority, T value)
        {
            lock (_lock)
            {
                _dictionary[priority] = value;
            }
        }
    }
}
