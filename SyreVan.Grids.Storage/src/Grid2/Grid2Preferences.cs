/*
 * Maps a start root element with an optional folders child. GridSetFolderPath returns that child's
 * user folder path, or an empty string when folders is absent.
 */
using SyreVan.Grids.Storage.XmlSerialization;
using System;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid2
{
    [XmlRoot("start")]
    public class Grid2Preferences : KeepsUnknownNodesBase
    {
        [XmlElement("folders")]
        public Grid2PrefrencesFolders Folders { get; set; }

        public string GridSetFolderPath
        {
            get
            {
                if (Folders == null)
                    return String.Empty;
                return Folders.UserFolderPath;
            }
        }
    }
}
