/*
 * Base for XML-backed storage objects that load from and save to an archive folder. CreateOrLoad
 * deserializes the file through ExternalFileDeserializer, then sets folder, root folder and file
 * name and calls ResetChanged to form the change baseline; if loading yields null it falls back to
 * Create, which builds a new T and applies SetDefaults. Save and ResetChanged both go through
 * Serialize, which runs the cached XML serializer with RootFolder as the root path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public abstract class SerializableUnknownNodesBase<T> : KeepsUnknownNodesBase, IStorageSaveable where T : SerializableUnknownNodesBase<T>, new()
    {
        protected abstract bool GetHasChanged();

        [XmlIgnore]
        public IArchiveFolder ArchiveFolder { get; protected set; }
        [XmlIgnore]
        public string RootFolder { get; internal set; }
        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// IsLoaded and HasContent are always true here; change state comes from the subclass's
        /// GetHasChanged.
        /// </summary>
        bool IStorageSaveable.IsLoaded => true;

        bool IStorageSaveable.HasContent => true;

        bool IStorageSaveable.HasChanged => GetHasChanged();

        public Stream Save(List<StorageSaveableWrapper> dynamicFiles)
        {
            var builder = new StringBuilder();
            var files = Serialize(builder);
            if (files.Count != 0)
            {
                // External files produced by serialization are added to the caller's list, and the
                // XML itself is returned as UTF-8 bytes in a new MemoryStream.
                dynamicFiles.AddRange(files);
            }

            return new MemoryStream(Encoding.UTF8.GetBytes(builder.ToString()));
        }

        public static T CreateOrLoad(Func<IArchiveFolder> archiveFolder, string filePath, bool forceLoadExternalFiles = false)
        {
            if (archiveFolder == null)
            {
                throw new ArgumentNullException(nameof(archiveFolder));
            }

            // The directory part of the file path, e.g. "a/b" for "a/b/c.xml", becomes the root
            // for relative external paths.
            var rootFolder = Path.GetDirectoryName(filePath);
            var result = ExternalFileDeserializer.Deserialize<T>(archiveFolder, filePath, rootFolder, forceLoadExternalFiles);
            if (result != null)
            {
                result.ArchiveFolder = archiveFolder.Invoke();
                result.RootFolder = rootFolder;
                result.FileName = filePath;
                // ResetChanged runs after RootFolder is set because it serializes, and
                // serialization pushes RootFolder as its root path.
                result.ResetChanged();
                return result;
            }

            // A created object gets no ResetChanged call, so SerializableBase subclasses report it
            // as changed until one is made.
            return Create(archiveFolder.Invoke(), filePath);
        }

        public static T Create(IArchiveFolder archiveFolder, string filePath)
        {
            var rootFolder = Path.GetDirectoryName(filePath);
            var result = new T
            {
                ArchiveFolder = archiveFolder,
                RootFolder = rootFolder,
                FileName = filePath,
            };

            result.SetDefaults();
            return result;
        }

        protected virtual void SetDefaults()
        {
        }

        public abstract void ResetChanged();

        protected IReadOnlyList<StorageSaveableWrapper> Serialize(StringBuilder stringBuilder)
        {
            var context = new SerializationContext();
            // This mirrors the root folder ExternalFileDeserializer pushes when reading, so paths
            // written here are relative to the same base.
            context.PushRootPathComponent(RootFolder);
            var result = CustomXmlSerializerCache.GetSerializer(GetType()).Serialize(stringBuilder, this, context);
            context.PathComponents.Pop();
            return result;
        }

        public void DisposeArchiveFolder()
        {
            ArchiveFolder.Dispose();
            // ArchiveFolder is null afterwards, so anything reading it later must handle null.
            ArchiveFolder = null;
        }
    }
}
