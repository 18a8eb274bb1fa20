/*
 * Keeps a local record of an online-grids module and its files so that later syncs can tell what
 * changed. ModuleManifest converts to and from OnlineGridsModule, and FileManifest does the same
 * for each File. Write serializes a fresh manifest into an encrypted entry of the data store's
 * grid-bundle archive folder, and Delete removes the entry with the same name.
 * HasPublishableDifference compares a current manifest with a previous one.
 */
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Xml.Serialization;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.IO;
using System.IO;
using File = SyreVan.Grids.Storage.Synchronisation.OnlineGrids.File;

namespace SyreVan.Grids.Storage.Synchronisation.Serialisation
{
	public class FileManifest
	{
		[XmlAttribute]
		public string Path { get; set; }

		[XmlAttribute]
		public string MD5 { get; set; }

		[XmlAttribute]
		public long Size { get; set; }

		public FileManifest()
		{
		}

		public FileManifest(File file)
		{
			Path = file.RelativePath;
			MD5 = file.MD5;
			Size = file.Size;
		}

		public File ToFile()
		{
			return new File
			{
				RelativePath = Path,
				MD5 = MD5,
				Size = Size
			};
		}

		/// <summary>
		/// Only the hash and size are compared, not the path, so the caller must pair manifests
		/// with files by path.
		/// </summary>
		public bool HasChangedFrom(File file)
		{
			return MD5 != file.MD5 || Size != file.Size;
		}
	}

	public class ModuleManifest
	{
		public string Key { get; set; }
		public string DisplayName { get; set; }
		public string TimeStamp { get; set; }
		public string FolderName { get; set; }
		public string Device { get; set; }

		[XmlElement(ElementName = "File")]
		public FileManifest[] Files { get; set; }

		public ModuleManifest()
		{
		}

		public ModuleManifest(OnlineGridsModule module, string deviceId)
		{
			Key = module.Key;
			DisplayName = module.DisplayName;
			TimeStamp = module.TimeStamp;
			FolderName = module.FolderName;
			Device = deviceId;
			// Uploaded and Url are not kept, so files rebuilt by ToFile have Uploaded false and
			// Url null.
			Files = module.Files.Select(f => new FileManifest(f)).ToArray();
		}

		public OnlineGridsModule ToOnlineGridsModule()
		{
			OnlineGridsModule m = new()
			{
				Key = Key,
				DisplayName = DisplayName,
				TimeStamp = TimeStamp,
				FolderName = FolderName
				
			};
			// The converted files are appended to the module's existing Files list rather than
			// replacing it.
			m.Files.AddRange(Files.Select(f => f.ToFile()));
			return m;
		}

		/// <summary>
		/// The cheap checks come first: a changed key, display name or file count counts as a
		/// difference. Otherwise both file arrays are sorted by path, serialized with the same
		/// DataContractSerializer and compared as XML text. Reordering alone therefore doesn't
		/// count, but any change to a Path, MD5 or Size does. TimeStamp, FolderName and Device are
		/// ignored.
		/// </summary>
		internal bool HasPublishableDifference(ModuleManifest previous)
		{
			if (Key != previous.Key || DisplayName != previous.DisplayName || Files.Length != previous.Files.Length)
			{
				return true;
			}

			DataContractSerializer ser = new(Files.GetType());
			StringBuilder sbCurrent = new(), sbPrevious = new();
			using (XmlWriter writerCurrent = XmlWriter.Create(sbCurrent), writerPrevious = XmlWriter.Create(sbPrevious))
			{
				ser.WriteObject(writerCurrent, Files.OrderBy(f => f.Path).ToArray());
				ser.WriteObject(writerPrevious, previous.Files.OrderBy(f => f.Path).ToArray());
			}
			return sbCurrent.ToString() != sbPrevious.ToString();
		}

		internal void Delete(IDataStore dataStore, string extension)
		{
			using (IArchiveFolder archiveFolder = dataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridBundle, null))
			{
				archiveFolder.GetEntry(GetFileName(FolderName, extension)).Delete(false);
			}
		}

		internal static void Write(IDataStore dataStore, OnlineGridsModule module, string deviceId, string extension)
		{
			using (IArchiveFolder folder = dataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridBundle, null))
			{
				using (Stream stream = folder.WriteEncryptedEntry(GetFileName(module.FolderName, extension)))
				{
					new ModuleManifest(module, deviceId).Serialize(stream);
				}
			}
		}

		/// <summary>
		/// For example, folder "Grids" with extension "gmm" gives "Grids.gmm". Write and Delete
		/// both use this name, so they address the same entry.
		/// </summary>
		private static string GetFileName(string folderName, string extension)
		{
			return string.Format("{0}.{1}", folderName, extension);
		}
	}
}
