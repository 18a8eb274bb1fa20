/*
 * Defines identifiers for the photos and camera features: the photos live cell and auto-content
 * cell, the camera live cell, and commands for browsing, playing and deleting photos, choosing
 * folders, taking snapshots, switching camera, opening files and storing attachments.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Storage.PlugIns.Photos
{
    #region Constants

    public static class PhotosConstants
    {
        public const string PhotosPlugInID = "Photos";
        private const string ID = PhotosPlugInID;
        /// <summary>
        /// This and PhotosAutoContentCellID are both just "Photos", the plug-in identifier, so they
        /// hold equal strings.
        /// </summary>
        public const string PhotosLiveCellID = ID;
        public const string PhotosAutoContentCellID = ID;
        /// <summary>
        /// Has no prefix, so its value is "Camera", not "Photos.Camera".
        /// </summary>
        public const string CameraLiveCellID = "Camera";
        internal const string MorePhotosCommandId = ID + ".MorePhotos";
        internal const string NextCommandId = ID + ".Next";
        internal const string PreviousCommandId = ID + ".Previous";
        internal const string PlayCommandId = ID + ".Play";
        internal const string DeleteCommandId = ID + ".Delete";
        internal const string MyPicturesCommandId = ID + ".MyPictures";
        internal const string SetFolderCommandId = ID + ".SetFolder";
        internal const string SnapshotsFolderCommandId = ID + ".SnapshotsFolder";
        internal const string SnapshotCommandId = ID + ".Snapshot";
        internal const string ChangeCameraCommandId = ID + ".ChangeCamera";
        internal const string OpenFileCommandId = ID + ".OpenFile";
        internal const string StoreAsAttachmentCommandId = ID + ".StoreAsAttachment";
    }

    #endregion Constants
}
