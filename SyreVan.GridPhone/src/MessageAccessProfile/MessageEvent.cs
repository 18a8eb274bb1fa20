/*
 * Kinds of message notification. Unknown is zero, so an unset value reads as Unknown.
 */
using SyreVan.GridPhone.ObexFramework;
using System.Net.Sockets;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    public enum MessageEvent
    {
        Unknown,
        NewMessage,
        DeliverySuccess,
        SendingSuccess,
        DeliveryFailure,
        SendingFailure,
        MemoryFull,
        MemoryAvailable,
        MessageDeleted,
        MessageShift,
        ReadStatusChanged,
    };
}
