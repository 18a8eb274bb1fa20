/*
 * OBEX response codes as they arrive in a response packet's first byte: the code itself in the
 * low seven bits and the final bit (0x80) on top, tested as flags. NotConnected and Timeout never
 * come from a phone; they stand for a request that was not sent or not answered, and carry no
 * final bit, so they never count as a finished exchange.
 */
using System;

namespace SyreVan.GridPhone.ObexFramework
{
    [Flags]
    public enum StatusCode : byte
    {
        NotConnected = 0x00,
        Continue = 0x10,
        OK = 0x20,
        Timeout = 0x48,
        InternalServerError = 0x50,
        NotImplemented = 0x51,
        ServiceUnavailable = 0x53,
        Final = 0x80,
    }
}
