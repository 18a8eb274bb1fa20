/*
 * Receipt status; Empty is 0, so an unset value reads as Empty.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences
{
    public enum PurchaseReceiptStatus
    {
        Empty,
        OK
    }
}
