namespace SyreVan.Grids.Storage.Grid3.ContactCaches
{
    public enum ContactAddressType
    {
        None,
        Email,
        Phone
    }
}
