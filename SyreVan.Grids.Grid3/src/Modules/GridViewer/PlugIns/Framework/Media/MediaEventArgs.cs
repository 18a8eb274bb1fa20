/*
 * Event data for the media navigator's file and folder changes, which MediaPlugInBase hands to its
 * OnCurrentFileChanged and OnCurrentFolderChanged hooks. Each class only holds its constructor
 * values in read-only properties.
 */
using System.Threading;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    /// <summary>The media navigator moved to another file.</summary>
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(IMediaFile mediaFile, bool isPrevious, bool pauseFirstFrame, CancellationToken? cancellationToken)
        {
            MediaFile = mediaFile;
            IsPrevious = isPrevious;
            PauseFirstFrame = pauseFirstFrame;
            CancellationToken = cancellationToken;
        }

        public IMediaFile MediaFile { get; }

        public bool IsPrevious { get; }

        public bool PauseFirstFrame { get; }

        /// <summary>
        /// Nullable: OnAutoContentSelected and SetContentToEmbeddedFile pass on a token that
        /// defaults to null.
        /// </summary>
        public CancellationToken? CancellationToken { get; }
    }

    /// <summary>The media navigator opened another folder, or refreshed the current one.</summary>
    public class FolderEventArgs : EventArgs
    {
        public FolderEventArgs(bool refreshedCurrentFolder, CommandExecutionType contentExecutionType)
        {
            RefreshedCurrentFolder = refreshedCurrentFolder;
            ContentExecutionType = contentExecutionType;
        }

        public bool RefreshedCurrentFolder { get; }

        /// <summary>
        /// The execution type the folder change was asked with; SetContentToEmbeddedFile always
        /// passes Normal.
        /// </summary>
        public CommandExecutionType ContentExecutionType { get; }
    }
}
