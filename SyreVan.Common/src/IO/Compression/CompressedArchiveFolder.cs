/*
 * Opens a zip archive over a stream and exposes it, or a folder inside it, as an archive folder.
 * Subfolders share the root's ZipArchive and encrypter, and every access to the ZipArchive locks
 * on it. Writes go through WriteStored, which deletes any existing entry of that name and creates
 * a new one. Content is encrypted on the way in when an encrypter is set, and copies or renames
 * between entries with the same encrypter move the stored bytes as they are. Only the root
 * disposes the archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace SyreVan.IO.Compression
{
    /// <summary>
    /// A zip archive over a stream, or a folder within one. With a content encrypter, every entry's
    /// content is stored encrypted: written through the encrypter and read back through it.
    /// </summary>
    public class CompressedArchiveFolder : CompressedArchiveFolderBase<ZipArchiveEntry>
    {
        private readonly ZipArchive _zipArchive;
        private readonly IContentEncrypter _contentEncrypter;

        public CompressedArchiveFolder(string name, Stream stream, ArchiveMode archiveMode = ArchiveMode.Read, bool leaveOpen = false, IContentEncrypter contentEncrypter = null, Encoding entryNameEncoding = null)
            : base(string.Empty, archiveMode, null)
        {
            _name = name;
            _archiveStream = stream;
            _contentEncrypter = contentEncrypter;
            // The ZipArchive mode is chosen from the archive mode and the stream's abilities;
            // entryNameEncoding may be null.
            _zipArchive = new ZipArchive(stream, GetZipArchiveMode(archiveMode, stream), leaveOpen, entryNameEncoding);
        }

        /// <summary>
        /// A subfolder holds no stream of its own. It reuses the parent's ZipArchive and encrypter,
        /// and the base constructor copies the name and stream.
        /// </summary>
        private CompressedArchiveFolder(string internalPath, CompressedArchiveFolder parent)
            : base(internalPath, parent.ArchiveMode, parent)
        {
            _zipArchive = parent._zipArchive;
            _contentEncrypter = parent._contentEncrypter;
        }

        /// <summary>True when the entries' content is stored encrypted.</summary>
        public bool IsEncrypted => _contentEncrypter != null;

        /// <summary>
        /// A ZipArchive in Create mode can't list or look up entries, so reads in that mode find
        /// nothing instead of throwing.
        /// </summary>
        private bool CanRead => _zipArchive.Mode != ZipArchiveMode.Create;

        protected override IArchiveFolder GetSubfolder(string name)
        {
            return new CompressedArchiveFolder(name, this);
        }

        protected override IEnumerable<ZipArchiveEntry> GetZipEntries()
        {
            if (!CanRead)
                return Enumerable.Empty<ZipArchiveEntry>();
            lock (_zipArchive)
            {
                // The list is copied inside the lock, so callers enumerate a snapshot that later
                // writes can't disturb.
                return _zipArchive.Entries.ToList();
            }
        }

        protected override string GetZipEntryFullName(ZipArchiveEntry zipEntry)
        {
            return NormalisePath(zipEntry.FullName);
        }

        protected override IArchiveEntry GetArchiveEntry(ZipArchiveEntry zipEntry)
        {
            return new CompressedArchiveEntry(zipEntry, _contentEncrypter);
        }

        protected override ZipArchiveEntry GetZipEntry(string fullName)
        {
            if (!CanRead)
                return null;
            lock (_zipArchive)
            {
                // An exact name match is tried first. Otherwise names are compared with
                // backslashes turned into '/' and case ignored, so a stored "Dir\File.txt" is
                // found as "dir/File.txt".
                return _zipArchive.GetEntry(fullName)
                    ?? _zipArchive.Entries.FirstOrDefault(e => string.Equals(NormalisePath(e.FullName), fullName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public override Stream WriteEncryptedEntry(string path)
        {
            string fullName = GetFullPath(path);
            // The path is resolved now, against this folder. The callback stores whatever data the
            // stream hands over, encrypted first when there is an encrypter.
            return new WriteOnCloseStream(data => WriteStored(fullName, _contentEncrypter == null ? data : Encrypt(data)));
        }

        public override void CopyEntry(IArchiveEntry entry)
        {
            // With the same encrypter object, the stored bytes are already in this archive's form
            // and are copied without decrypting. Otherwise the base path decrypts with Read and
            // re-encrypts on write.
            if (entry is ArchiveEntryBase archiveEntry && archiveEntry.ContentEncrypter == _contentEncrypter)
            {
                using (Stream stored = archiveEntry.ReadEncrypted())
                {
                    WriteStored(GetFullPath(entry.FullName), stored.ToBytes());
                }
                return;
            }
            base.CopyEntry(entry);
        }

        /// <summary>
        /// Zip entries can't be renamed in place, so the stored bytes are written under the new
        /// name and the source is then deleted, without decrypting.
        /// </summary>
        public override void RenameEntry(string sourcePath, string destinationPath)
        {
            ZipArchiveEntry source = GetZipEntry(GetFullPath(sourcePath));
            if (source == null)
                throw new FileNotFoundException("No entry to rename.", sourcePath);

            byte[] stored = CompressedArchiveEntry.ReadStored(source);
            WriteStored(GetFullPath(destinationPath), stored);
            lock (_zipArchive)
            {
                source.Delete();
            }
        }

        /// <summary>
        /// Subfolders share the root's archive and must leave it open. Disposing the root writes
        /// out a created or updated archive, and it closes the stream unless leaveOpen was set.
        /// </summary>
        public override void Dispose()
        {
            if (_parent == null)
            {
                _zipArchive.Dispose();
            }
        }

        private byte[] Encrypt(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                _contentEncrypter.Encrypt(data, output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// The lock spans delete and create so no other thread sees the name missing or doubled.
        /// GetZipEntry locks again, which is allowed because Monitor locks are reentrant.
        /// </summary>
        private void WriteStored(string fullName, byte[] stored)
        {
            lock (_zipArchive)
            {
                // In Create mode the lookup is skipped, so each write there adds a new entry.
                if (CanRead)
                {
                    GetZipEntry(fullName)?.Delete();
                }
                ZipArchiveEntry entry = _zipArchive.CreateEntry(fullName);
                using (Stream output = entry.Open())
                {
                    output.Write(stored, 0, stored.Length);
                }
            }
        }

        /// <summary>
        /// Aliases such as ReadOnly, ReadWrite and Modify share the values of Read and Update and
        /// land in the same cases. AutoDetect and any other value fall to default: Update needs a
        /// writable, seekable stream, so a read-only FileStream opens as Read.
        /// </summary>
        private static ZipArchiveMode GetZipArchiveMode(ArchiveMode archiveMode, Stream stream)
        {
            switch (archiveMode)
            {
                case ArchiveMode.Read:
                    return ZipArchiveMode.Read;
                case ArchiveMode.Create:
                case ArchiveMode.Write:
                    return ZipArchiveMode.Create;
                case ArchiveMode.Update:
                    return ZipArchiveMode.Update;
                default:
                    return stream.CanWrite && stream.CanSeek ? ZipArchiveMode.Update : ZipArchiveMode.Read;
            }
        }
    }
}
