using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace SyreVan
{
    /// <summary>
    /// A collection shared between threads, over a collection it wraps (e.g. a queue kept in the user's settings):
    /// each change takes the write lock, and enumeration walks a copy taken under the read lock.
    /// </summary>
    public class LockingCollection<T> : ICollection<T>, IDisposable
    {
        private readonly ICollection<T> _items;
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public LockingCollection(ICollection<T> items)
        {
            _items = items;
        }

        public int Count => Read(() => _items.Count);

        public bool IsReadOnly => false;

        public void Add(T item) => Write(() => _items.Add(item));

        public bool Remove(T item)
        {
            var removed = false;
            Write(() => removed = _items.Remove(item));
            return removed;
        }

        public void Clear() => Write(_items.Clear);

        public bool Contains(T item) => Read(() => _items.Contains(item));

        public void CopyTo(T[] array, int arrayIndex) => Read(() => { _items.CopyTo(array, arrayIndex); return 0; });

        public IEnumerator<T> GetEnumerator() => Read(() => new List<T>(_items)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() => _lock.Dispose();

        private TResult Read<TResult>(Func<TResult> read)
        {
            _lock.EnterReadLock();
            try
            {
                return read();
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        private void Write(Action write)
        {
            _lock.EnterWriteLock();
            try
            {
                write();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
    }
}
