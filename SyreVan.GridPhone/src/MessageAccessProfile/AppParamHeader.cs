/*
 * StatusIndicator picks which status of a message is changed, and StatusValue supplies the new
 * flag. Both are single-byte values, and for ReadStatus, Yes marks the message read.
 */
using SyreVan.GridPhone.ObexFramework;
using System;
using System.Linq;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    /// <summary>
    /// General structure for the business component of an Indication Packet one of the rare occasions where 
    /// a packet sent from the server is processed by a client.
    /// Section 5.6).
    /// </summary>
    public enum StatusIndicator : byte
    {
        ReadStatus = 0x00,
        DeletedStatus = 0x01,
        SetExtendedData = 0x02,
    };

    /// <summary>
    /// Mandatory. Boolean value.
    /// true = read
    /// false = unread
    /// </summary>
    public enum StatusValue : byte
    {
        No = 0x00,
        Yes = 0x01,
    };
}
