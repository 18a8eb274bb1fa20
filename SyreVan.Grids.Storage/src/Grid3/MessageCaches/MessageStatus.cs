/*
 * Status of a cached message. The names after Cancelled alias earlier values, except New, which is
 * 8. Only three members carry translated display text.
 */
using System.Diagnostics.CodeAnalysis;
using SyreVan.Translation;
namespace SyreVan.Grids.Storage.Grid3.MessageCaches;

public enum MessageStatus
{
    Unread,
    Read,
    ReadLocal,
    Sent,
    [Translate("Deleted", "Grid Viewer")]
    Deleted,
    [Translate("Waiting", "Grid Viewer")]
    Waiting,
    [Translate("Failed", "Eye Gaze Settings")]
    Failed,
    Cancelled,
    New, Received = Unread, Sending = Waiting,
    Failure = Failed, InboxRead = Read, Pending = Waiting
}
