/*
 * Converts a Document to and from XML by way of its significant child and the text serializer.
 * Writing extracts that child from a clone before serializing it. Reading parses the element's
 * inner XML, extracts the significant child and wraps it in a new Document unless it already is
 * one, so a read always returns a Document.
 */
using System;
using System.Xml;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Storage.XmlSerialization;

public class DocumentSerializer : CustomXmlWriterBase
{
    public DocumentSerializer(string elementName, bool isRootElement)
        : base(elementName, isRootElement) { }

    protected override void WriteValue(XmlWriter writer, object value, Int32? index, SerializationContext context)
    {
        var document = (Document)value;
        var significantChild = DocumentController.ExtractSignificantChild(document.Clone());
        var element = TextBaseSerializer.Serialize(significantChild, context);
            
        element.WriteTo(writer);
    }

    public override object ReadElement(XmlReader reader, object parent, Int32? index, DeserializationContext context, object attributeData)
    {
        var significantChild = TextBaseSerializer.Deserialize(reader.ReadElementContentAsXNode(), context);
        significantChild = DocumentController.ExtractSignificantChild(significantChild);
        if (significantChild is Document)
            return significantChild;

        var result = new Document(true);
        result.Append(significantChild);
        return result;
    }
}
