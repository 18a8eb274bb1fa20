/*
 * Message folders, numbered in order from Deleted at 0.
 */
using SyreVan.GridPhone.ObexFramework;
using System.Net.Sockets;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    public enum MessageFolderType
    {
        Deleted,
        Draft,
        Inbox,
        Outbox,
        Sent
    };
}
