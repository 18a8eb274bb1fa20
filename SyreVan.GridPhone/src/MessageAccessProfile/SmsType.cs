/*
 * Direction of a text message, with Incoming as the zero default.
 */
namespace SyreVan.GridPhone.MessageAccessProfile
{
    public enum SmsType
    {
        Incoming,
        Outgoing,
    };
}
