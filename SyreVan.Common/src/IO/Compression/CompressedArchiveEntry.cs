/*
 * Wraps one zip entry as an archive entry. It turns the entry's name into a platform path and
 * reads or deletes the entry under a lock on the entry's archive, the same object the owning
 * folder locks on.
 */
using System.IO;
using System.IO.Compression;

namespace SyreVan.IO.Compression
{
    /// <summary>An entry of a <see cref="CompressedArchiveFolder"/>.</summary>
    public class CompressedArchiveEntry : ArchiveEntryBase
    {
        private readonly ZipArchiveEntry _zipEntry;

        public CompressedArchiveEntry(ZipArchiveEntry zipEntry, IContentEncrypter contentEncrypter)
            : base(contentEncrypter)
        {
            _zipEntry = zipEntry;
        }

        public override string Name => Path.GetFileName(FullName);

        /// <summary>
        /// Both separators are unified first, so a stored name "a\b/c" becomes "a/b/c" on Linux and
        /// "a\b\c" on Windows.
        /// </summary>
        public override string FullName => _zipEntry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);

        /// <summary>The stored content, in memory so it can be read while the archive is used.</summary>
        public override Stream ReadEncrypted()
        {
            // The bytes are copied out under the lock, so the returned stream doesn't depend on
            // the archive staying open or unlocked.
            return new MemoryStream(ReadStored(_zipEntry), false);
        }

        public override void Delete(bool moveToRecyclebin = false)
        {
            lock (_zipEntry.Archive)
            {
                _zipEntry.Delete();
            }
        }

        /// <summary>
        /// This is shared with the folder's RenameEntry, which copies stored bytes without
        /// decrypting them.
        /// </summary>
        internal static byte[] ReadStored(ZipArchiveEntry zipEntry)
        {
            lock (zipEntry.Archive)
            {
                using (Stream stream = zipEntry.Open())
                {
                    return stream.ToBytes();
                }
            }
        }
    }
}
