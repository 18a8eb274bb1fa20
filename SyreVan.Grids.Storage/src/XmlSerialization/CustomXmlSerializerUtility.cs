/*
 * Deserializes a stream as T with the cached root serializer for T, and returns null for a null
 * stream.
 */
using SyreVan.Grids.Storage.Common.Serialization;
using System.IO;

namespace SyreVan.Grids.Storage.XmlSerialization;

public static class CustomXmlSerializerUtility
{
    public static T Deserialize <T>(Stream stream, ExternalFileLoader fileLoader = null) where T : class =>
        stream is null
            ? null
            : CustomXmlSerializerCache.GetSerializer(typeof(T), true).Deserialize<T>(stream, fileLoader);
}
