using System;
using System.Collections.Generic;
using System.IO;

namespace SyreVan.IO
{
    /// <summary>
    /// A folder of files: a zip archive or a folder within one, a folder on disk, an archive in
    /// memory. Paths are relative to this folder and may use either separator. Disposing a subfolder
    /// leaves its archive open.
    /// </summary>
    public interface IArchiveFolder : IDisposable
    {
        string Name { get; }

        string FullName { get; }

        ArchiveMode ArchiveMode { get; }

        /// <summary>The entry at that path, or null when there is none.</summary>
        IArchiveEntry GetEntry(string path);

        /// <summary>The entries of this folder, and of its subfolders too when recursive.</summary>
        IEnumerable<IArchiveEntry> GetEntries(bool recursive = false);

        /// <summary>The subfolder at that path; null when reading and there is none.</summary>
        IArchiveFolder GetFolder(string path);

        IEnumerable<IArchiveFolder> GetFolders();

        /// <summary>Writes the content to the entry at that path, encrypted where the archive is encrypted.</summary>
        void WriteEntry(Stream source, string path);

        /// <summary>A stream whose content becomes the entry at that path when it is closed, encrypted where the archive is encrypted.</summary>
        Stream WriteEncryptedEntry(string path);

        /// <summary>Copies an entry of another folder to the same path in this one.</summary>
        void CopyEntry(IArchiveEntry entry);

        void RenameEntry(string sourcePath, string destinationPath);
    }
}
