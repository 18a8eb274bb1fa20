/*
 * Reads a set of device licences from one XML node, together with its expiry, warning and
 * next-check times and a checksum; the checksum is only stored here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsDeviceLicences
    {
        public DateTime                             ExpiryTime { get; set; }
        public DateTime                             WarnTime { get; set; }
        public DateTime                             NextCheckTime { get; set; }
        public string                               Checksum { get; set; }
        public List<OnlineGridsDeviceLicence>       Licences { get; set; }

        public static OnlineGridsDeviceLicences     FromXml( XElement node )
        {
            // DateTime.Parse uses the current culture, so the same date text can be read
            // differently on different machines; unparsable text throws FormatException. Every
            // child of Licences is parsed, whatever its name, and document order is kept.
            return new OnlineGridsDeviceLicences
                   {
                       ExpiryTime = DateTime.Parse( node.Element( "ExpiryTime" ).Value ),
                       WarnTime = DateTime.Parse( node.Element( "WarnTime" ).Value ),
                       NextCheckTime = DateTime.Parse( node.Element( "NextCheckTime" ).Value ),
                       Checksum = node.Element( "Checksum" ).Value,
                       Licences = node.Element( "Licences" )
                                      .Elements( )
                                      .Select( OnlineGridsDeviceLicence.FromXml )
                                      .ToList( )
                   };
        }
    }
}
