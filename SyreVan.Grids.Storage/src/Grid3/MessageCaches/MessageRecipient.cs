/*
 * One message recipient as stored in XML, with the level and name as attributes and the address as
 * element text.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.MessageCaches
{
	public class MessageRecipient
	{
		[XmlAttribute]
		public MessageRecipientLevel Level { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlText]
		public string Address { get; set; }

		public MessageRecipient() {}

		public MessageRecipient(string address, MessageRecipientLevel level = MessageRecipientLevel.to)
		{
			// A null address leaves Address null; otherwise surrounding whitespace is trimmed, so
			// " x " becomes "x".
			if (address != null)
			{
				Address = address.Trim();
			}
			Level = level;
		}
	}
}
