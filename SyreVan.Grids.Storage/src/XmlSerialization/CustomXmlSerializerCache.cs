/*
 * Keeps one CustomXmlSerializer for each pair of type and root flag, creating it on first request
 * under a lock so concurrent callers share a single instance.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.XmlSerialization;

public static class CustomXmlSerializerCache
{
    private static readonly Dictionary<SerializerKey, CustomXmlSerializer> _cachedSerializers = new();

    public static CustomXmlSerializer GetSerializer(Type type, bool isRootElement = true)
    {
        CustomXmlSerializer serializer;
        var key = new SerializerKey(type, isRootElement);
        lock (_cachedSerializers)
        {
            if (!_cachedSerializers.TryGetValue(key, out serializer))
            {
                serializer = new CustomXmlSerializer(type, isRootElement);
                _cachedSerializers[key] = serializer;
            }
        }

        return serializer;
    }

    /// <summary>
    /// Tuple supplies value equality and hashing over both items, so equal type and flag pairs find
    /// the same cache entry.
    /// </summary>
    private class SerializerKey : Tuple<Type, bool>
    {
        public SerializerKey(Type type, bool isRootElement)
            : base(type, isRootElement) { }
    }
}
