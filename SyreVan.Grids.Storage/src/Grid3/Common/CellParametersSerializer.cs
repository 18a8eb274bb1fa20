/*
 * Converts CellParameters to and from an XML element that carries the cell's ID as an attribute
 * and its parameters as child content. Reading happens in two steps: ReadAttributes turns the
 * attribute value into a CellParameters, and ReadElement takes that object back as attributeData
 * and fills in its parameters. Writing and reading both wrap the parameter work in a path
 * component for the item's index.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    public class CellParametersSerializer : CustomXmlWriterBase
    {
        /// <summary>
        /// A null element name falls back to the root element name that the serialization helper
        /// derives for the CellParameters type.
        /// </summary>
        public CellParametersSerializer(string? elementName, bool isRootElement)
            : base(elementName ?? SerializationHelper.GetRootElementName(typeof(CellParameters)), isRootElement)
        {
        }

        public override object? ReadAttributes(XmlReader reader, DeserializationContext context)
        {
            return CellParameters.FromLiveCellId(reader.ReadContentAsString());
        }

        protected override void WriteValue(XmlWriter writer, object? value, Int32? index, SerializationContext context)
        {
            var convertedValue = value as CellParameters;
            // A null or foreign value fails here with an ArgumentException that names its runtime
            // type, which is blank when the value is null.
            if (convertedValue == null)
                throw new ArgumentException(string.Format("Attempting to serialize CellParameters with non CellParameters value - {0}", value?.GetType().Name));

            writer.WriteAttributeString("ID", convertedValue.Id);
            using (context.WithParamtersIndexPathComponent(index))
            {
                writer.WriteParameters(convertedValue, context);
            }
        }

        public override object ReadElement(XmlReader reader, object? parent, Int32? index, DeserializationContext context, object attributeData)
        {
            var result = attributeData as CellParameters;
            if (result == null)
                throw new ArgumentException(string.Format("Attempting to deserialize CellParameters with non CellParameters attributeData - {0}", attributeData?.GetType().Name));

            // A self-closing element has no content or end tag, so only the start tag is consumed
            // and the object keeps just its ID.
            if (reader.IsEmptyElement)
            {
                reader.ReadStartElement();
                return result;
            }

            reader.ReadStartElement();
            using (context.WithParamtersIndexPathComponent(index))
            {
                reader.ReadParameters(result, index, context, result, result.Id);
            }
            reader.ReadEndElement();

            return result;
        }
    }
}
