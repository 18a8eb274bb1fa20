using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    /// <summary>The photo and video libraries: the pictures and videos folders of the data store.</summary>
    public class MediaFolderSourceProvider : IMediaFolderSourceProvider
    {
        public IPhotoFolderSource CreatePhotoLibrarySource(CompareInfo compareInfo) => new FileSystemPhotoFolderSource(compareInfo);

        public IVideoFolderSource CreateVideoLibrarySource(CompareInfo compareInfo) => new FileSystemVideoFolderSource(compareInfo);
    }
}
