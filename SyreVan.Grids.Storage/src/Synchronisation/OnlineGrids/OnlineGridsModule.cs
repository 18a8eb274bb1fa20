/*
 * Describes a downloadable module: its identity, type, files and an optional zip archive. FromXml
 * builds it from a Module element. Xml writes it back and adds the ZipFile child only when one is
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsModule
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string TimeStamp { get; set; }
        public string ModuleType { get; set; }
        /// <summary>
        /// File here is the OnlineGrids File type, not System.IO.File, because types in the
        /// enclosing namespace take precedence over using directives.
        /// </summary>
        public List<File> Files { get; private set; }
        public ZipFile ZipFile { get; private set; }
        public string FolderName { get; set; }
        public bool Licenced { get; set; }

        public XElement Xml
        {
            get
            {
                XElement xml = new XElement("Module",
                    new XElement("Key", Key),
                    new XElement("DisplayName", DisplayName),
                    new XElement("TimeStamp", TimeStamp),
                    new XElement("ModuleType", ModuleType),
                    new XElement("Files", Files.Select(f => f.Xml))
                );
                if (this.ZipFile != null)
                {
                    xml.Add(this.ZipFile.Xml);
                }
                return xml;
            }
        }

        /// <summary>
        /// Starts with an empty file list so that Xml can enumerate Files on a new instance.
        /// </summary>
        public OnlineGridsModule()
        {
            Files = new List<File>();
            this.ZipFile = null;
        }

        public static OnlineGridsModule FromXml(XElement node)
        {
            return new OnlineGridsModule
            {
                Key = node.Element("Key").Value,
                DisplayName = node.Element("DisplayName").Value,
                TimeStamp = node.Element("TimeStamp").Value,
                ModuleType = node.Element("ModuleType").Value,
                Files = node.Element("Files").Elements().Select(File.FromXml).ToList(),
                FolderName = node.Element("FolderName").Value,
                Licenced = bool.Parse(node.Element("Licenced").Value),
                ZipFile = node.Elements("ZipFile").Count() == 1 ? ZipFile.FromXml(node.Element("ZipFile")) : null
            };
        }

        /// <summary>
        /// For example, Key "geo" with DisplayName "Maps" gives: geo "Maps".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} \"{1}\"", Key, DisplayName);
        }
    }
}
