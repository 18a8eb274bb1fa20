using System.IO;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>An archive entry whose deletion is only recorded, leaving the entry it wraps in its archive.</summary>
    public class InMemoryDeletableArchiveEntry : IArchiveEntry
    {
        private readonly IArchiveEntry _entry;

        public InMemoryDeletableArchiveEntry(IArchiveEntry entry)
        {
            _entry = entry;
        }

        public bool IsDeleted { get; private set; }

        public string Name => _entry.Name;

        public string FullName => _entry.FullName;

        public Stream Read() => IsDeleted ? null : _entry.Read();

        public void Delete(bool moveToRecyclebin = false)
        {
            IsDeleted = true;
        }

        /// <summary>The wrapped entry, or null once this one is deleted.</summary>
        public IArchiveEntry Unwrap() => IsDeleted ? null : _entry;
    }
}
