/*
 * Describes one file of an online-grids module: its path, MD5, size, upload state and URL. FromXml
 * reads it from server XML, and the Xml property writes it back as an element named after the
 * runtime type, holding only MD5, RelativePath and Size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
	public class File
	{
		public string? RelativePath { get; set; }
		public string? MD5 { get; set; }
		public long Size { get; set; }
		public bool Uploaded { get; set; }
		public string? Url { get; set; }

		public XElement Xml
		{
			get
			{
				return new XElement(GetType().Name,
					new XElement("MD5", MD5),
					new XElement("RelativePath", RelativePath),
					new XElement("Size", Size));
			}
		}

		/// <summary>
		/// MD5, RelativePath, Size and Uploaded must be present, but Url is optional and becomes
		/// null when absent. Size "1024" converts to 1024, and Uploaded "True" converts to true.
		/// </summary>
		public static File FromXml(XElement node)
		{
			return new()
			{
				MD5 = node.Element("MD5").Value,
				RelativePath = node.Element("RelativePath").Value,
				Size = Convert.ToInt64(node.Element("Size").Value),
				Uploaded = Convert.ToBoolean(node.Element("Uploaded").Value),
				Url = (node.Element("Url") != null) ? node.Element("Url").Value : null

			};
		}

        public override string ToString()
        {
            return RelativePath;
        }
    }
}
