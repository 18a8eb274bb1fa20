/*
 * Call history categories, with Unknown as the zero default.
 */
using System.Xml.Serialization;

namespace SyreVan.GridPhone.PhoneBookAccessProfile
{
    public enum CallLogType
    {
        Unknown,
        Dialed,
        Received,
        Missed,
    };

}
