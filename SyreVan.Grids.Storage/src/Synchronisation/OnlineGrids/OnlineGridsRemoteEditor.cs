/*
 * Reads a remote editor's username and status from an XML element. Both the Username and Status
 * child elements must exist, or the Value dereference throws NullReferenceException.
 */
using System.Xml.Linq;
using SyreVan.CommandPromptTools.Helpers;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsRemoteEditor
    {
        public string Username { get; set; }
        public OnlineGridsRemoteEditorStatus Status { get; set; }

        public static OnlineGridsRemoteEditor FromXml(XElement node)
        {
	        return new OnlineGridsRemoteEditor {
                Username = node.Element("Username").Value,
                Status = EnumUtility.TryParse<OnlineGridsRemoteEditorStatus>(node.Element("Status").Value)
            };
        }
    }
}
