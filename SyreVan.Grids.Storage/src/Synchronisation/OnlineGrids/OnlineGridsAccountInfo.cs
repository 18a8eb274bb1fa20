/*
 * Holds an online account's details and limits, filled from an XML element by FromXml and turned
 * back into a Member element string by ToXml. Both use the same nine child element names, so ToXml
 * output parsed with XElement.Parse can be read again by FromXml.
 */
using System;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsAccountInfo
    {
        public string                               Username;
        public string                               Locale;
        public string                               DisplayName;
        public string                               AccountTypeName;
        public int                                  MaxDeviceCount;
        public int                                  MaxUserModuleCount;
        public int                                  MaxGridCount;
        public int                                  MaxFileSize;
        public int                                  MaxModuleSize;

        /// <summary>
        /// A fixed 30-day span; being static, it is the same for every account and is neither read
        /// from nor written to the XML.
        /// </summary>
        public static TimeSpan DeauthoriseTimeLimit { get { return TimeSpan.FromDays( 30 ); } }


        /// <summary>
        /// Every child element must exist: Element returns null for a missing one, and reading
        /// Value then throws NullReferenceException. The five limits go through Convert.ToInt32, so
        /// empty or non-numeric text throws FormatException and a number beyond int range throws
        /// OverflowException. The name of node itself is not checked.
        /// </summary>
        public static OnlineGridsAccountInfo        FromXml( XElement node )
        {
            return new OnlineGridsAccountInfo
                   {
                       Username = node.Element( "Username" ).Value,
                       Locale = node.Element( "Locale" ).Value,
                       DisplayName = node.Element( "DisplayName" ).Value,
                       AccountTypeName = node.Element( "AccountTypeName" ).Value,
                       MaxDeviceCount = Convert.ToInt32( node.Element( "MaxDeviceCount" ).Value ),
                       MaxUserModuleCount = Convert.ToInt32( node.Element( "MaxUserModuleCount" ).Value ),
                       MaxGridCount = Convert.ToInt32( node.Element( "MaxGridCount" ).Value ),
                       MaxFileSize = Convert.ToInt32( node.Element( "MaxFileSize" ).Value ),
                       MaxModuleSize = Convert.ToInt32( node.Element( "MaxModuleSize" ).Value )
                   };
        }

        public string                               ToXml( )
        {
            // A null string field becomes an empty element, which FromXml reads back as an empty
            // string, not null.
            return new XElement( "Member",
                                 new XElement( "Username",
                                               Username ),
                                 new XElement( "Locale",
                                               Locale ),
                                 new XElement( "DisplayName",
                                               DisplayName ),
                                 new XElement( "AccountTypeName",
                                               AccountTypeName ),
                                 new XElement( "MaxDeviceCount",
                                               MaxDeviceCount ),
                                 new XElement( "MaxUserModuleCount",
                                               MaxUserModuleCount ),
                                 new XElement( "MaxGridCount",
                                               MaxGridCount ),
                                 new XElement( "MaxFileSize",
                                               MaxFileSize ),
                                 new XElement( "MaxModuleSize",
                                               MaxModuleSize ) ).ToString( );
        }
    }
}
