/*
 * Builds the XML for a remote-editor request: a username and two flags, which XElement writes as
 * lowercase true or false.
 */
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsRemoteEditorRequest
    {
        public string Username { get; set; }
        public bool AllowNonExistent { get; set; }
        public bool UsernameIsEditee { get; set; }

        public XElement Xml => new XElement("RemoteEditor",
            new XElement("Username", Username),
            new XElement("AllowNonExistent", AllowNonExistent),
            new XElement("UsernameIsEditee", UsernameIsEditee)
        );
	}
}
