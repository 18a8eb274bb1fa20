/*
 * Bit mask selecting message-listing fields. sender is sender_name | sender_addressing (0x4 | 0x8
 * = 0x0C), and recipient is recipient_name | recipient_addressing (0x10 | 0x20 = 0x30).
 */
using System.Xml.Serialization;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    /// <summary>
    /// Application parameter's tag ID for Map Messaging Service
    /// <para/>
    /// MAP spec, Table 5.3 Application Parameters
    /// https://www.bluetooth.org/Technical/Specifications/adopted.htm
    /// <para/>
    /// </summary>
    [System.Flags]
    public enum MAMask
    {
        /// <summary>
        /// Zero, so HasFlag(all) is true for every mask; compare by equality instead.
        /// </summary>
        all = 0x00000000,
        subject = 0x00000001,
        datetime = 0x00000002,
        sender_name = 0x00000004,
        sender_addressing = 0x00000008,
        recipient_name = 0x00000010,
        recipient_addressing = 0x00000020,
        type = 0x00000040,
        size = 0x00000080,
        reception_status = 0x00000100,
        text = 0x00000200,
        attachment_size = 0x00000400,
        priority = 0x00000800,
        read = 0x00001000,
        sent = 0x00002000,
        protected_msg = 0x00004000,
        replyto_addressing = 0x00008000,
        delivery_status = 0x00010000,
        conversation_id = 0x00020000,
        conversation_name = 0x00040000,
        direction = 0x00080000,
        attachment_mime = 0x00100000,
        sender = 0x0000000C,
        recipient = 0x00000030
    };
}
