using System.Threading;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    /// <summary>
    /// A plug-in that browses media (photos, music, videos) with a media navigator: the navigator's folder and file
    /// changes reach the plug-in, and the media the plug-in shows is announced to its live cells.
    /// </summary>
    public abstract class MediaPlugInBase : PlugInBase
    {
        private MediaItemViewModel _currentMedia;

        protected MediaPlugInBase(IPlugInDefinition definition, IGridViewer gridViewer, MediaNavigator mediaNavigator)
            : base(definition, gridViewer)
        {
            MediaNavigator = AddDisposable(mediaNavigator);
            MediaNavigator.CurrentFolderChanged += (s, e) => OnCurrentFolderChanged(s, e);
            MediaNavigator.CurrentFileChanged += (s, e) => OnCurrentFileChanged(s, e);
        }

        public event EventHandler<MediaItemEventArgs> MediaChanged;

        public MediaNavigator MediaNavigator { get; }

        protected abstract IMediaFolderSource MediaFolderSource { get; }

        public MediaItemViewModel CurrentMedia => _currentMedia;

        protected void SetCurrentMedia(MediaItemViewModel media, bool isPrevious)
        {
            _currentMedia = media;
            MediaChanged?.Invoke(this, new MediaItemEventArgs(media, isPrevious));
        }

        protected virtual void OnCurrentFolderChanged(object sender, FolderEventArgs args)
        {
        }

        protected virtual void OnCurrentFileChanged(object sender, FileEventArgs args)
        {
        }

        /// <summary>Shows the media of a folder (by name, as the data store finds it).</summary>
        public void SetContentToFolder(string folderName, CommandExecutionType contentExecutionType)
        {
            MediaNavigator.ChangeFolder(MediaFolderSource.GetFolder(folderName), contentExecutionType);
        }

        /// <summary>Shows a file embedded in the grid set: it is written out first, then opened in its folder.</summary>
        public void SetContentToEmbeddedFile(SyreVan.Grids.Storage.Common.FileData fileData, bool pauseFirstFrame, CancellationToken? cancellationToken = null)
        {
            var file = ExtractEmbeddedFile(fileData);
            if (string.IsNullOrEmpty(file))
                return;
            MediaNavigator.ChangeFolder(MediaFolderSource.GetFolder(System.IO.Path.GetDirectoryName(file)), CommandExecutionType.Normal);
            MediaNavigator.SetCurrentFile(file, pauseFirstFrame, cancellationToken);
        }

        /// <summary>Writes an embedded file to a folder of its own under the temporary folder; null when there is nothing to write.</summary>
        protected static string ExtractEmbeddedFile(SyreVan.Grids.Storage.Common.FileData fileData)
        {
            if (fileData == null || !fileData.HasContent)
                return null;
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EmbeddedMedia", Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            var path = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(fileData.FileName));
            System.IO.File.WriteAllBytes(path, fileData.Data);
            return path;
        }

        /// <summary>An auto-content cell of the plug-in was chosen: a folder opens, the parent folder opens, a file shows.</summary>
        public virtual void OnAutoContentSelected(CellContentBase cellContent, CancellationToken? cancellationToken = null)
        {
            switch (cellContent)
            {
                case ChildFolderCellContent folder:
                    MediaNavigator.OpenChildFolder(folder.Caption);
                    break;
                case ParentFolderCellContent _:
                    MediaNavigator.OpenParentFolder(false);
                    break;
                case PhotoVideoCellContent file:
                    MediaNavigator.SetCurrentFile(file.FullPath, false, cancellationToken);
                    break;
            }
        }

        internal virtual void Stop()
        {
        }
    }
}
