/*
 * Holds one tracked file's path, size, UTC modification time, large flag and remote metadata for
 * XML-serialised sync state.
 */
using System;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Synchronisation.FolderWatcher
{
	public class FileMetadata
	{
		public string Path { get; set; }
		public long Size { get; set; }
		public DateTime UtcDateModified { get; set; }
		public bool IsLarge { get; set; }
		public DropboxMetadata RemoteMetadata { get; set; }
		/// <summary>
		/// XmlSerializer skips this property, so it is not kept through a save and reload.
		/// </summary>
		[XmlIgnore]
		public DateTime UtcDateLocallyDeleted { get; set; }
	}
}
