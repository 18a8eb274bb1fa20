/*
 * Video folder source over the data store's video collection, filtered by the video file types of
 * the sound import service and ordered with the given CompareInfo.
 */
using System.Globalization;
using System.Linq;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class FileSystemVideoFolderSource : FileSystemMediaFolderSource, IVideoFolderSource
    {
        public FileSystemVideoFolderSource(CompareInfo compareInfo) 
            : base(SyreVan.Grids.Storage.Services.ServiceProvider.CreateService<ISoundImportService>().VideoFileExtensions.SelectMany(x => x.Extensions).ToArray(), compareInfo)
        {
        }

        /// <summary>
        /// Unlike GetFolder(string), this method does not catch exceptions, so a failure to open
        /// the video collection reaches the caller.
        /// </summary>
        public IMediaFolder GetMyVideosFolder()
        {
            return GetFolder(GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.Video));
        }
    }
}
