/*
 * Turns objects into XML and back with XmlSerializer, building a new serializer for the requested
 * or runtime type on each call. The string overload writes through the stream overload into a
 * MemoryStream and decodes the UTF-8 bytes. The class also maps types to root element names and
 * DateTime values to XML timestamps.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVan.Xml.Serialization
{
    /// <summary>XML serialization of objects through <see cref="XmlSerializer"/>.</summary>
    public static class SerializationHelper
    {
        public static T Deserialize<T>(Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static string Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(value, stream, false);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>Writes the object as XML, without a declaration; closes the stream when asked.</summary>
        public static void Serialize(this object value, Stream stream, bool closeStream = true)
        {
            // UTF8Encoding(false) writes no byte order mark, so the string that Serialize(object)
            // decodes does not start with one.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false), CloseOutput = closeStream };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                var namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xmlns:xsi and xmlns:xsd attributes.
                namespaces.Add(string.Empty, string.Empty);
                new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
            }
        }

        public static string GetRootElementName(Type type)
        {
            var root = type.GetCustomAttribute<XmlRootAttribute>();
            // A type marked [XmlRoot("cfg")] gives "cfg"; a type with no attribute, or with one
            // that has no element name, gives its class name.
            return string.IsNullOrEmpty(root?.ElementName) ? type.Name : root.ElementName;
        }

        public static string ToXmlTimeStamp(DateTime dateTime)
        {
            // RoundtripKind keeps the DateTime's Kind: UTC values end in Z, local ones carry their
            // offset, and unspecified ones carry neither.
            return XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.RoundtripKind);
        }

        public static DateTime FromXmlTimeStamp(string value)
        {
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
        }
    }
}
