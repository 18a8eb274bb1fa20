/*
 * Maps file names to entries inside an archive folder, under a base folder and an optional
 * file-name prefix, and reads them back as FileData. Every public path goes through GetFilePath,
 * which joins the folder and the prefix and rejects names that carry a directory part. The child
 * methods build new serializers over the same archive, each with a deeper folder or a longer
 * prefix, so nested data lands under a shared root. Reading is refused while the archive is open
 * for writing only.
 */
using System.IO;
using SyreVan.IO;
using System;

namespace SyreVan.Grids.Storage.Common
{
    public class LocalStorageSaveableDataSerializer
    {
        public string Folder
        {
            get { return _folder; }
        }

        public IArchiveFolder Archive { get; set; }

        private readonly string _fileNamePrefix;
        private readonly string _folder;

        public LocalStorageSaveableDataSerializer(IArchiveFolder archive, string folder, string fileNamePrefix)
        {
            _fileNamePrefix = fileNamePrefix;
            _folder = folder;
            Archive = archive;
        }

        public LocalStorageSaveableDataSerializer(IArchiveFolder archive)
            : this(archive, string.Empty, string.Empty)
        {

        }

        /// <summary>
        /// The name is taken as archive-relative, with '/' turned into the platform separator so it
        /// matches stored entry names. In Write mode this returns null and does not read.
        /// </summary>
        public IArchiveEntry OpenFileInternal(string fileName)
        {
            if (Archive.ArchiveMode != ArchiveMode.Write)
            {
                return Archive.GetEntry(fileName.Replace('/', Path.DirectorySeparatorChar));
            }

            return null;
        }

        public IArchiveEntry OpenFile(string fileName)
        {
            return OpenFileInternal(GetFilePath(fileName));
        }

        public FileData LoadFile(string fileName)
        {
            string filePath = GetFilePath(fileName);
            IArchiveEntry file = OpenFileInternal(filePath);
            // The stream is null when the entry is missing or the archive is write-only, and that
            // null is passed on to FromStream.
            using (Stream stream = file == null ? null : file.Read())
            {
                FileData result = FileData.FromStream(filePath, stream, false);
                if (result != null)
                {
                    // A freshly loaded file is marked unchanged, so SaveFiles skips it unless
                    // includeUnchanged is set.
                    result.ResetChanged();
                }

                return result;
            }
        }

        /// <summary>
        /// With folder "Grids", prefix "a_" and name "x.xml", this gives "Grids/a_x.xml" with the
        /// platform separator. A name such as "sub/x.xml" throws instead.
        /// </summary>
        private string GetFilePath(string fileName)
        {
            if (!String.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
            {
                throw new ArgumentException("FileName must not contain path information.");
            }

            return Path.Combine(Folder, _fileNamePrefix + fileName);
        }

        public LocalStorageSaveableDataSerializer CreateChildSerializerFolder(string folderSuffix)
        {
            // Keeps the prefix and extends the folder: from folder "Grids", suffix "P1" gives
            // "Grids/P1".
            return new LocalStorageSaveableDataSerializer(Archive, Path.Combine(Folder, folderSuffix), _fileNamePrefix);
        }

        public LocalStorageSaveableDataSerializer CreateChildSerializer(string fileNamePrefix)
        {
            // Keeps the folder and extends the prefix: from prefix "a_", "b_" gives "a_b_".
            return new LocalStorageSaveableDataSerializer(Archive, Folder, _fileNamePrefix + fileNamePrefix);
        }
    }
}
