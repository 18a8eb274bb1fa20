/*
 * Writes and reads a Command as one XML element: the ID attribute names the command and the child
 * content holds its parameters. Reading takes two steps. ReadAttributes builds the command from
 * the ID text, then ReadElement receives that command as attributeData and fills in its
 * parameters. Parameter paths are scoped by the item index in both directions.
 */
using System.Xml;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class CommandSerializer : CustomXmlWriterBase
	{
		/// <summary>
		/// A null element name falls back to the root element name mapped for Command.
		/// </summary>
		public CommandSerializer(string elementName, bool isRootElement)
			: base(elementName ?? SerializationHelper.GetRootElementName(typeof(Command)), isRootElement)
		{
		}

		protected override void WriteValue(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			var command = (Command)value;
			writer.WriteAttributeString("ID", command.Id);
			using (context.WithParamtersIndexPathComponent(index))
			{
				writer.WriteParameters(command.Parameters, context);
			}
		}

		public override object ReadAttributes(XmlReader reader, DeserializationContext context)
		{
			return Command.FromCommandID(reader.ReadContentAsString());
		}

		public override object ReadElement(XmlReader reader, object parent, int? index, DeserializationContext context, object attributeData)
		{
			var command = (Command)attributeData;
			// A self-closing element has no parameters, so the command keeps the parameters it was
			// created with.
			if (reader.IsEmptyElement)
			{
				reader.ReadStartElement();
				return command;
			}

			reader.ReadStartElement();
			using (context.WithParamtersIndexPathComponent(index))
			{
				reader.ReadParameters(command, index, context, command.Parameters, command.CommandDefinition.ID);
			}
			reader.ReadEndElement();

			return command;
		}
	}
}
