using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>
    /// FileMap.xml: for each file of a storage container, the files saved beside it (its pictures,
    /// sounds...). The paths are kept with '\' separators, whatever the platform.
    /// </summary>
    [XmlRoot("FileMap")]
    public class FileMap : SerializableBase<FileMap>
    {
        private const char StoredSeparator = '\\';

        public FileMap()
        {
            Entries = new List<FileMapEntry>();
        }

        [XmlArray("Entries")]
        [XmlArrayItem("Entry", typeof(FileMapEntry))]
        public List<FileMapEntry> Entries { get; set; }

        /// <summary>The entries with this platform's path separators.</summary>
        public IReadOnlyList<FileMapEntry> ToPlatformPaths()
        {
            return Entries.Select(e => new FileMapEntry(ToPlatformPath(e.StaticFile), e.DynamicFiles.Select(ToPlatformPath))).ToList();
        }

        /// <summary>Replaces the entries with the given files (platform paths) and the files saved beside each.</summary>
        public void Update(Dictionary<string, List<string>> staticDynamicFileMap)
        {
            Entries = staticDynamicFileMap.Select(x => new FileMapEntry(ToStoredPath(x.Key), x.Value.Select(ToStoredPath))).ToList();
        }

        public Stream Save()
        {
            return Save(new List<StorageSaveableWrapper>());
        }

        private static string ToPlatformPath(string path) => path?.Replace(StoredSeparator, Path.DirectorySeparatorChar);

        private static string ToStoredPath(string path) => path?.Replace(Path.DirectorySeparatorChar, StoredSeparator);
    }

    public class FileMapEntry
    {
        public FileMapEntry()
        {
            DynamicFiles = new List<string>();
        }

        public FileMapEntry(string staticFile, IEnumerable<string> dynamicFiles)
        {
            StaticFile = staticFile;
            DynamicFiles = dynamicFiles.ToList();
        }

        [XmlAttribute]
        public string StaticFile { get; set; }

        [XmlArray("DynamicFiles")]
        [XmlArrayItem("File", typeof(string))]
        public List<string> DynamicFiles { get; set; }
    }
}
