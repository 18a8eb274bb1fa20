using System.Xml;

namespace SyreVan.Grids.Storage.XmlSerialization.Serializers
{
	/// <summary>
	/// Base for content-only value writers: implementing ICustomXmlValueWriter tells
	/// ElementPropertyMapping and ArrayItemSerializer to supply the wrapper element. Index and
	/// context are dropped for subclasses.
	/// </summary>
	public abstract class SimpleValueSerializerBase : ICustomXmlValueWriter
	{
		#region IPropertyWriter Members

		protected abstract void WriteInternal(XmlWriter writer, object value);

		public void Write(XmlWriter writer, object value, int? index, SerializationContext context)
		{
			WriteInternal(writer, value);
		}

		#endregion

		#region IPropertyReader Members

		protected abstract object ReadInternal(XmlReader reader);

		public object Read(XmlReader reader, object parent, int? index, DeserializationContext context)
		{
			return ReadInternal(reader);
		}

		#endregion
	}
}
