/*
 * Turns objects into XML text, together with a compressed archive holding the side files their
 * serialization produced, and turns them back. The two arrays run in parallel: files[i] carries
 * the external files for items[i]. Clone chains both steps to make a deep copy of one item,
 * optionally placing its files under a new root folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.IO;
using SyreVan.IO.Compression;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public static class BinarySerializer
    {
        public static string[] Serialize<T>(IEnumerable<T> items, out byte[][] files, string rootFolder = null)
        {
            CustomXmlSerializer serializer = CustomXmlSerializerCache.GetSerializer(typeof(T), true);
            var resultItems = new List<string>();
            var resultFiles = new List<byte[]>();

            foreach (T item in items)
            {
                StringBuilder sb = new StringBuilder();
                // Each item gets its own context and archive, so no side files are shared between
                // items. A root folder is pushed with a trailing separator.
                SerializationContext context = new SerializationContext();
                if(rootFolder!=null){context.PathComponents.Push(rootFolder + Path.DirectorySeparatorChar);}
                IReadOnlyList<StorageSaveableWrapper> serializeResult = serializer.Serialize(sb, item, context);
                resultItems.Add(sb.ToString());
                MemoryStream compressedFiles = new MemoryStream();
                using (CompressedArchiveFolder archiveFolder = new CompressedArchiveFolder(null, compressedFiles, ArchiveMode.Write, true, null, null))
                {
                    // includeUnchanged is true, so every file with content is written whatever its
                    // change flag, and its flag is left as it was. No dynamic-file list is
                    // collected.
                    StorageContainerPersister.SaveFiles(serializeResult, archiveFolder, true, f => f.Save(null),p=>{});
                }

                // ToArray runs after the archive folder is disposed, so anything it writes on
                // disposal is included.
                resultFiles.Add(compressedFiles.ToArray());
            }

            files = resultFiles.ToArray();
            return resultItems.ToArray();
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is read until the caller enumerates it. Each archive
        /// stays open while its item is current. When either array is null or their lengths differ,
        /// it yields nothing and does not throw.
        /// </summary>
        public static IEnumerable<T> Deserialize<T>(string[] items, byte[][] files, string rootFolder = null)
        {
            CustomXmlSerializer serializer = CustomXmlSerializerCache.GetSerializer(typeof(T), true);

            if (items != null && files != null && items.Length == files.Length)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    using (CompressedArchiveFolder archive = new CompressedArchiveFolder(null, new MemoryStream(files[i]), ArchiveMode.Read, false, null, null))
                    {
                        DeserializationContext context = new DeserializationContext(new ExternalFileLoader(() => archive, true));
                        if(rootFolder!=null){context.PathComponents.Push(rootFolder + Path.DirectorySeparatorChar);}
                        yield return (T) serializer.Deserialize(XmlReader.Create(new StringReader(items[i]), CustomXmlSerializer.CreateXmlReaderSettings()), context);
                    }
                }
            }
        }

        public static T Clone<T>(T item, string newRootFolder = null)
        {
            byte[][] files;
            // Single enumerates to the end, so the temporary archive is already disposed when
            // Clone returns.
            return Deserialize<T>(Serialize(new[] {item}, out files, newRootFolder), files, newRootFolder).Single();
        }
    }
}
