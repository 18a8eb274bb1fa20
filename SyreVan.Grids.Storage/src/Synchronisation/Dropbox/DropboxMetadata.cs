/*
 * Holds the size, local relative path and revision of a Dropbox file, and derives from
 * KeepsUnknownNodesBase for XML serialization.
 */
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml.Serialization;

using IO = System.IO;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public class DropboxMetadata : KeepsUnknownNodesBase
    {
        public ulong Bytes { get; set; }

        public string Path { get; set; }

        public string Rev { get; set; }

        #region Methods

        /// <summary>
        /// The path drops the leading slash of PathDisplay and switches to local separators. For
        /// example, "/Grids/a.gridset" becomes "Grids\a.gridset" on Windows.
        /// </summary>
        public static DropboxMetadata FromMetadata(global::Dropbox.Api.Files.FileMetadata metadata)
        {
            return new DropboxMetadata
            {
                Bytes = metadata.Size,
                Path = metadata.PathDisplay.ToRelativePath().ToLocalPath(),
                Rev = metadata.Rev
            };
        }

        #endregion Methods
    }
}
