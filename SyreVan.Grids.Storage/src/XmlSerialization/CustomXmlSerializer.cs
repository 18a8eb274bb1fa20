/*
 * Reads and writes one object graph as XML for a given type, through a writer chosen by
 * XmlSerializationUtility.CreateValueWriter. Deserializing moves the reader onto the expected root
 * element and hands it to that writer, with a DeserializationContext that loads external files on
 * demand. Serializing writes a whole document and returns the external files the writer registered
 * in the SerializationContext. The static settings factories supply the reader and writer
 * configuration that the stream and StringBuilder overloads use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization;

public class CustomXmlSerializer
{
    private readonly string _rootElementName;
    private readonly ICustomXmlWriter _writer;

    public CustomXmlSerializer(Type type, bool isRootElement = true)
    {
        _rootElementName = SerializationHelper.GetRootElementName(type);
        _writer = XmlSerializationUtility.CreateValueWriter(type, true, _rootElementName, isRootElement);
    }

    public object Deserialize(XmlReader reader, DeserializationContext context)
    {
        // A reader created without settings, or one that keeps whitespace, is rejected; readers
        // built with CreateXmlReaderSettings pass this check.
        if (reader.Settings is null || !reader.Settings.IgnoreWhitespace)
            throw new InvalidOperationException("XmlReader.Settings.IgnoreWhitespace must be set to true");

        XmlReaderExtensions.ReadToFirstElement(reader, _rootElementName);
        return _writer.Read(reader, null, null, context);
    }

    public object Deserialize(XmlReader reader, ExternalFileLoader fileLoader) =>
        Deserialize(reader, new DeserializationContext(fileLoader));

    public T Deserialize<T>(Stream stream, ExternalFileLoader fileLoader) =>
        (T)Deserialize(XmlReader.Create(stream, CreateXmlReaderSettings()), fileLoader);

    public T Deserialize<T>(Stream stream, DeserializationContext context) =>
        (T)Deserialize(XmlReader.Create(stream, CreateXmlReaderSettings()), context);

    public IReadOnlyList<StorageSaveableWrapper> Serialize(StringBuilder stringBuilder, object value, SerializationContext context = null) =>
        Serialize(XmlWriter.Create(stringBuilder, CreateXmlWriterSettings()), value, context);

    public IReadOnlyList<StorageSaveableWrapper> Serialize(XmlWriter writer, object value, SerializationContext context = null)
    {
        context = context ?? new SerializationContext();

        writer.WriteStartDocument();

        // A value writer writes only the content, so the root element is opened and closed here;
        // any other writer emits its own element.
        if (_writer is ICustomXmlValueWriter)
        {
            writer.WriteStartElement(_rootElementName);
            _writer.Write(writer, value, null, context);
            writer.WriteEndElement();
        }
        else
        {
            _writer.Write(writer, value, null, context);
        }

        writer.WriteEndDocument();
        writer.Flush();

        // ToList takes a snapshot, so later AddExternalFile calls on the same context do not
        // change the returned list.
        return context.ExternalFiles.ToList();
    }

    public static XmlReaderSettings CreateXmlReaderSettings() =>
        new XmlReaderSettings { IgnoreWhitespace = true, CheckCharacters = false };
    public static XmlWriterSettings CreateXmlWriterSettings() =>
        new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, CheckCharacters = false };
}
