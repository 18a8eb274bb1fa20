using System.IO;

namespace SyreVan.IO
{
    /// <summary>
    /// An archive entry whose stored content may be encrypted: <see cref="Read"/> decrypts what
    /// <see cref="ReadEncrypted"/> gives when the entry has a content encrypter.
    /// </summary>
    public abstract class ArchiveEntryBase : IArchiveEntry
    {
        protected ArchiveEntryBase(IContentEncrypter contentEncrypter)
        {
            ContentEncrypter = contentEncrypter;
        }

        public IContentEncrypter ContentEncrypter { get; }

        public abstract string Name { get; }

        public abstract string FullName { get; }

        /// <summary>The content as stored.</summary>
        public abstract Stream ReadEncrypted();

        public virtual Stream Read()
        {
            Stream stored = ReadEncrypted();
            if (stored == null || ContentEncrypter == null)
                return stored;

            using (stored)
            {
                return ContentEncrypter.Decrypt(stored.ToBytes());
            }
        }

        public abstract void Delete(bool moveToRecyclebin = false);

        public override string ToString()
        {
            return FullName;
        }
    }
}
