/*
 * Base for media sources that open data-store folders as FileSystemMediaFolder roots. It holds the
 * extension filter and the comparer that every folder it creates is given, and derived sources
 * only choose which archive folder to wrap.
 */
using System;
using System.Globalization;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public abstract class FileSystemMediaFolderSource : IMediaFolderSource
    {
        private readonly string[] _fileExtensions;
        private readonly CompareInfo _compareInfo;

        protected FileSystemMediaFolderSource(string[] fileExtensions, CompareInfo compareInfo)
        {
            _fileExtensions = fileExtensions;
            _compareInfo = compareInfo;
        }

        /// <summary>
        /// Any exception from the data store is swallowed, and the caller receives null instead of
        /// a folder.
        /// </summary>
        public IMediaFolder GetFolder(string folderName)
        {
            IArchiveFolder archiveFolder;
            try
            {
                // Arguments are passed through as given: the folder name, true, and read-write
                // mode.
                archiveFolder = GridApp.DataStore.GetFolder(folderName, true, ArchiveMode.ReadWrite);
            }
            catch (Exception)
            {
                return null;
            }

            return GetFolder(archiveFolder);
        }

        /// <summary>
        /// The result is a root folder, so its Parent is null. The new folder takes ownership of
        /// the archive folder and disposes it when it is disposed itself.
        /// </summary>
        protected IMediaFolder GetFolder(IArchiveFolder archiveFolder)
        {
            return new FileSystemMediaFolder(archiveFolder, null, _fileExtensions, _compareInfo);
        }
    }
}
