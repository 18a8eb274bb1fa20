/*
 * Which address field a recipient is in. The capitalised names alias the lower-case ones.
 */
namespace SyreVan.Grids.Storage.Grid3.MessageCaches;

public enum MessageRecipientLevel
{
    to,
    cc,
    bcc,
    To = to, Cc = cc, Address = to
}
