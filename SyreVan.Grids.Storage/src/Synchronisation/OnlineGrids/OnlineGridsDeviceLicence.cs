/*
 * Holds one licence key and its status. FromXml needs both the LicenceKey and Status children,
 * while the Xml property builds a fresh DeviceLicence element on each read that carries only the
 * key.
 */
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsDeviceLicence
    {
        public string LicenceKey { get; set; }
        public string Status { get; set; }


        public static OnlineGridsDeviceLicence  FromXml( XElement node )
        {
            return new OnlineGridsDeviceLicence
                   {
                       LicenceKey = node.Element( "LicenceKey" ).Value,
                       Status = node.Element( "Status" ).Value
                   };
        }

        public XElement                         Xml
        {
            get { return new XElement( "DeviceLicence",
                                       new XElement( "LicenceKey",
                                                     LicenceKey.ToString( ) ) ); }
        }
    }
}
