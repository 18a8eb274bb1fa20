/*
 * Reads one XML file from an archive folder and deserializes it into T, returning null when the
 * file cannot be opened or cannot be parsed.
 */
using System;
using System.IO;
using SyreVan.IO;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public static class ExternalFileDeserializer
    {
        public static T Deserialize<T>(Func<IArchiveFolder> archiveFolder, string fullPath, string rootFolder, bool forceLoadExternalFiles = false) where T : class
        {
            var fileLoader = new ExternalFileLoader(archiveFolder, forceLoadExternalFiles);
            MemoryStream data = null;
            // OpenFile gives null when there is no folder, the folder is in Create mode or the
            // entry is missing; otherwise the whole stream is copied into memory, so the archive
            // stream is closed before parsing starts.
            using (var stream = fileLoader.OpenFile(fullPath))
            {
                if (stream != null)
                {
                    data = new MemoryStream();
                    stream.CopyTo(data);
                    data.Position = 0;
                }
            }

            if (data != null)
            {
                try
                {
                    // Pushing the file's folder as the root path component gives nested
                    // external-file references a base to resolve against.
                    var context = new DeserializationContext(fileLoader);
                    context.PushRootPathComponent(rootFolder);
                    var result = CustomXmlSerializerCache.GetSerializer(typeof (T)).Deserialize<T>(data, context);
                    context.PathComponents.Pop();
                    return result;
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed, so callers see the same null as for a
                    // missing file.
                    Logger.Instance.ErrorFormat("Error deserialising '{0}': {1}", fullPath, e);
                }
            }

            return default;
        }
    }
}
