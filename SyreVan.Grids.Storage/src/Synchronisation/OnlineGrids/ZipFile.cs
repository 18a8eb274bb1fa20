/*
 * Reads a zip archive's MD5, relative path, size, upload flag and URL from XML. The new modifier
 * hides File.FromXml, so callers get a ZipFile back.
 */
using System;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class ZipFile : File
    {
        public static new ZipFile FromXml(XElement node)
        {
            return new ZipFile
            {
                MD5 = node.Element("MD5").Value,
                RelativePath = node.Element("RelativePath").Value,
                Size = Convert.ToInt64(node.Element("Size").Value),
                Uploaded = Convert.ToBoolean(node.Element("Uploaded").Value),
                Url = node.Element("Url").Value
            };
        }
    }
}
