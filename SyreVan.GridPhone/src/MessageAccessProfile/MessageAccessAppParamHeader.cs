/*
 * Tag bytes of the message access application parameters (MAP specification, application
 * parameter tag IDs), each one byte on the wire.
 */
namespace SyreVan.GridPhone.MessageAccessProfile
{
    public enum MessageAccessAppParamHeader : byte
    {
        Maxlistcount = 0x01,
        Liststartoffset = 0x02,
        Filtermessagetype = 0x03,
        Periodbegin = 0x04,
        Periodend = 0x05,
        Attachment = 0x0A,
        NotificationStatus = 0x0E,
        Parametermask = 0x10,
        Subjectlength = 0x13,
        Charset = 0x14,
        StatusIndicator = 0x17,
        StatusValue = 0x18,
    }
}
