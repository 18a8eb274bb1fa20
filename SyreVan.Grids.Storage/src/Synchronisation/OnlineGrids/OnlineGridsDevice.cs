/*
 * Describes a device registered with the online service. FromXml fills every property from the
 * child elements of one node; Member is optional, and an empty UpdatedAt means no time. ToXml
 * writes back a Device element holding only type, id, display name, locale, screen size, the
 * primary flag and, when present, the member. DeviceId combines type and id into one key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsDevice
    {
        public string                               DisplayName { get; set; }
        public string                               UniqueId { get; set; }
        public DeviceType                           DeviceType { get; set; }
        public string                               Locale { get; set; }
        public int                                  ScreenWidth { get; set; }
        public int                                  ScreenHeight { get; set; }
        public string                               AppName { get; set; }
        public string                               AppVersion { get; set; }
        public string                               OsName { get; set; }
        public string                               OsVersion { get; set; }
        public OnlineGridsMember                    Member { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool                                 IsDeploymentCurrent { get; set; }
        public bool                                 IsPrimary { get; set; }

        /// <summary>
        /// Exact, case-sensitive match; a null AppName gives false.
        /// </summary>
        public bool                                 IsGridPlayer => AppName == "Grid Player";
        /// <summary>
        /// The enum's name, a dash and UniqueId, so a type named X with id "42" yields "X-42"; an
        /// enum value with no defined name appears as its number.
        /// </summary>
        public string                               DeviceId => DeviceType + "-" + UniqueId;
        

        public static OnlineGridsDevice             FromXml( XElement node )
        {
            var device = new OnlineGridsDevice
                         {
                             DisplayName = node.Element( "DisplayName" ).Value,
                             UniqueId = node.Element( "UniqueId" ).Value,
                             DeviceType = EnumUtility.TryParse<DeviceType>( node.Element( "DeviceType" ).Value ),
                             Locale = node.Element( "Locale" ).Value,
                             ScreenWidth = Convert.ToInt32( node.Element( "ScreenWidth" ).Value ),
                             ScreenHeight = Convert.ToInt32( node.Element( "ScreenHeight" ).Value ),
                             AppName = node.Element( "AppName" ).Value,
                             AppVersion = node.Element( "AppVersion" ).Value,
                             OsName = node.Element( "OsName" ).Value,
                             OsVersion = node.Element( "OsVersion" ).Value
                         };
            // Member is read only when exactly one Member child exists; none or several leave it
            // null.
            device.Member = node.Elements( "Member" ).Count( ) == 1 ? OnlineGridsMember.FromXml( node.Element( "Member" ) ) : null;
            // The element must exist, but empty text means no time. Otherwise the text is a tick
            // count taken as UTC, so "10000000" is one second after DateTime.MinValue. Non-numeric
            // text throws FormatException from Int64.Parse.
            device.UpdatedAt = string.IsNullOrEmpty( node.Element( "UpdatedAt" ).Value ) ? ( DateTime? )null : new DateTime( Int64.Parse( node.Element( "UpdatedAt" ).Value ), DateTimeKind.Utc );
            // Convert.ToBoolean accepts only "True" or "False" in any case, with surrounding
            // spaces allowed; anything else, including empty text, throws FormatException.
            device.IsDeploymentCurrent = Convert.ToBoolean( node.Element( "IsDeploymentCurrent" ).Value );
            device.IsPrimary = Convert.ToBoolean( node.Element( "IsPrimary" ).Value );

            return device;
        }

        public string                               ToXml( )
        {
            var rv = new XElement( "Device",
                                   new XElement( "DeviceType",
                                                 DeviceType ),
                                   new XElement( "UniqueId",
                                                 UniqueId ),
                                   new XElement( "DisplayName",
                                                 DisplayName ),
                                   new XElement( "Locale",
                                                 Locale ),
                                   new XElement( "ScreenWidth",
                                                 ScreenWidth.ToString( ) ),
                                   new XElement( "ScreenHeight",
                                                 ScreenHeight.ToString( ) ),
                                   new XElement( "IsPrimary",
                                                 IsPrimary.ToString( ) ) );
            // Without a member the Device element gets no member content at all.
            if( Member != null )
            {
                rv.Add( Member.ToXml( ) );
            }
            return rv.ToString( );
        }
    }
}
