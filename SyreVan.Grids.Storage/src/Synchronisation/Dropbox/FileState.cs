/*
 * Holds the last known metadata for each synchronised file, keyed by path with case-insensitive
 * matching. FilesList is the XML-serialised view. Reading it returns a fresh list of the current
 * values. Assigning it replaces the whole dictionary. Jobs read and update entries through GetRev,
 * SetMetadata, SetRemoteMetadata and GetMetadata.
 */
#region Using Directives

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;

#endregion Using Directives

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public class FileState
    {
        [XmlArray("Files")]
        [XmlArrayItem(typeof(FileMetadata))]
// ReSharper disable once UnusedAutoPropertyAccessor.Global
        public List<FileMetadata> FilesList
        {
            get { return FilesDictionary.Values.ToList(); }
            // A null list fails in Select, and two paths that differ only by case collide under
            // the ignore-case comparer, so the ConcurrentDictionary constructor throws.
            set { FilesDictionary = new ConcurrentDictionary<string, FileMetadata>(value.Select(x => new KeyValuePair<string, FileMetadata>(x.Path, x)), System.StringComparer.OrdinalIgnoreCase); }
        }

        [XmlIgnore]
        public IDictionary<string, FileMetadata> FilesDictionary { get; set; }

        public FileState()
        {
            FilesList = new List<FileMetadata>();
        }


        public string GetRev(string path)
        {
            return GetMetadata(path)?.RemoteMetadata?.Rev;
        }


        public void SetMetadata(FileMetadata metadata)
        {
            FilesDictionary[metadata.Path] = metadata;
        }

        public void SetRemoteMetadata(DropboxMetadata metadata)
        {
            var f = GetMetadata(metadata.Path);
            // The new entry takes its size from the remote byte count. An existing entry keeps its
            // old size.
            if (f == null)
            {
                f = new FileMetadata()
                    {
                        Path = metadata.Path,
                        Size = (long)metadata.Bytes
                    };
                FilesDictionary.Add(f.Path, f);
            }

            // Because lookup ignores case, an entry found under "a.txt" for remote path "A.txt"
            // keeps its old key but takes the remote casing here.
            f.Path = metadata.Path;
            f.RemoteMetadata = metadata;
        }

        public FileMetadata GetMetadata(string path)
        {
            // A missing path gives null, which GetRev and the jobs rely on.
            FilesDictionary.TryGetValue(path, out var v);
            return v;
        }
    }
}
