/*
 * Header identifier bytes for OBEX. The top two bits of each value give the value's format. 0x00
 * is Unicode text, as in Name 0x01. 0x40 is a byte sequence, as in Body 0x48. 0xC0 is a four-byte
 * integer, as in Count 0xC0 and Length 0xC3.
 */
using InTheHand.Net;
using System;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace SyreVan.GridPhone.ObexFramework
{
    /// <summary>
    /// Header identifiers
    /// https://www.bluetooth.org/Technical/Specifications/adopted.htm - (Object Exchange / OBEx)
    /// See OBEx Spec 1.5 - Section 2.1
    /// </summary>
    public enum ObexHeaderIdentifiers : byte
    {
        Count = 0xC0,
        Name = 0x01,
        Type = 0x42,
        Length = 0xC3,
        Time = 0x44,
        Time2 = 0xC4,
        Description = 0x05,
        Target = 0x46,
        HTTP = 0x47,
        Body = 0x48,
        EndBody = 0x49,
        Who = 0x4A,
        Connection = 0xCB,
        AppParameters = 0x4C,
        AuthChallenge = 0x4D,
        AuthResponse = 0x4E,
        ObjectClass = 0x4F,
    }

}
