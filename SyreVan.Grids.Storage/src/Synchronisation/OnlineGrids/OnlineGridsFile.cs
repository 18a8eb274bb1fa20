/*
 * Reads a file's Url and Size from XML, returning null instead of throwing when the node or either
 * child is missing; a present but non-numeric Size still throws FormatException from
 * Convert.ToInt32.
 */
using System;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsFile
    {
        public string                           Url { get; set; }
        public int                              Size { get; set; }

        public static OnlineGridsFile           FromXml( XElement node )
        {
            if( node == null || node.Element( "Url" ) == null || node.Element( "Size" ) == null )
            {
                return null;
            }

            return new OnlineGridsFile
                   {
                       Url = node.Element( "Url" ).Value,
                       Size = Convert.ToInt32( node.Element( "Size" ).Value )
                   };
        }
    }
}
