/*
 * Single-byte switches for message requests: whether attachments are included and whether text
 * uses the native charset or UTF-8.
 */
using SyreVan.GridPhone.ObexFramework;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    public enum AppParamAttachment : byte
    {
        Off = 0x00,
        On = 0x01,
    }

    public enum AppParamCharsetType : byte
    {
        Native = 0x00,
        UTF8 = 0x01,
    }
}
