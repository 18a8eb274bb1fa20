/*
 * Address kinds. Guid is 3, and the remaining names alias Email (1) or Phone (2).
 */
namespace SyreVan.Grids.Storage.Grid3.ContactCaches
{
    public enum ContactAddressType
    {
        None,
        Email,
        Phone,
        Guid, Telephone = Phone,
        EmailAddress = Email,
        PhoneNumber = Phone, TelephoneNumber = Phone
    }
}
