namespace SyreVan.Grids.Storage.Grid3.MessageCaches;

public enum MessageRecipientLevel
{
    to,
    cc,
    bcc
}
