/*
 * Stores a command-list parameter by wrapping it in a CommandCollectionParameterValue and running
 * the cached XML serializer for that wrapper type. Serializing writes into a text buffer and
 * parses the result back into an XElement. Deserializing reads the node through an XmlReader that
 * skips whitespace, then unwraps Items. Both directions run inside a parameters path component
 * with an empty name, set on the context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// XML wrapper whose Items array is written with one element per Command.
	/// </summary>
	public class CommandCollectionParameterValue : KeepsUnknownNodesBase
	{
		[XmlArray]
		[XmlArrayItem(typeof(Command))]
		public CommandCollection Items { get; set; }

		public CommandCollectionParameterValue()
		{
			Items = new CommandCollection();
		}
	}

	public class CommandCollectionParameterDefinition : ParameterDefinition<CommandCollection>
	{
		public CommandCollectionParameterDefinition(string key, CommandCollection defaultValue = null)
			: base(key, defaultValue)
		{
		}

		public override XNode SerializeValue(object value, SerializationContext context)
		{
			var actualValue = new CommandCollectionParameterValue();
			// A null value leaves Items as the empty collection from the constructor, so an empty
			// list is written rather than no node.
			if (value != null)
			{
				actualValue.Items = (CommandCollection)value;
			}

			var serializer = CustomXmlSerializerCache.GetSerializer(typeof(CommandCollectionParameterValue), false);
			var result = new StringBuilder();
			WithPathComponent(context, () => serializer.Serialize(result, actualValue, context));

			return XElement.Parse(result.ToString());
		}

		public override object DeserializeValue(XNode value, DeserializationContext context)
		{
			var serializer = CustomXmlSerializerCache.GetSerializer(typeof(CommandCollectionParameterValue), false);
			object result = null;
			WithPathComponent(context, (() => result = serializer.Deserialize(XmlReader.Create(value.CreateReader(),
					new XmlReaderSettings { IgnoreWhitespace = true}), context)));
			if (result == null)
			{
				// Null only when the serializer yields no object; otherwise Items is returned,
				// even if it is empty.
				return null;
			}

			return ((CommandCollectionParameterValue)result).Items;
		}

		private static void WithPathComponent(SerializationContextBase context, Action callback)
		{
			context.WithParametersPathComponent(string.Empty, callback);
		}

		public override IEnumerable<GridImage> GetImages(CommandCollection value)
		{
			return value.GetImages();
		}

		public override IEnumerable<EmbeddedFileData> GetFiles(CommandCollection value)
		{
			return value.GetFiles();
		}
	}
}
