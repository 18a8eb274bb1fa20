/*
 * Converts update control notifications to and from bytes. ToBytes writes a one-byte operation, a
 * big-endian two-byte data length and then the data. TryReadUpdateControlNotification reads the
 * same layout from an event notification payload, which carries an extra leading protocol byte. It
 * rejects payloads that are too short, that name another protocol, or whose declared length
 * differs from what remains.
 */
using System.Diagnostics.CodeAnalysis;
using SyreVan.LakeLib.Gaia.Model;
using Serilog;
using SyreVan.Utils;

namespace SyreVan.LakeLib.Gaia.Utils;

public static class GaiaNotificationPacketExtensions
{
    public static byte[] ToBytes(this GaiaNotificationPacket control)
    {
        // A null Data is written with a length of zero.
        var data = control.Data ?? [];
        var dataLen = (ushort)data.Length;
        using var writer = new BigEndianBinaryWriter();
        writer.Write((byte)control.Operation);
        writer.Write(dataLen);
        writer.Write(data);
        return writer.ToBytes();
    }

    /// <summary>
    /// Expects an update control notification message carried in a Gaia v2 event notification packet.
    ///
    /// Payload structure
    /// | Protocol Packet | Notification ID | Notification Data Length | Notification Data |
    /// | UINT8 | UINT8 | UINT16 | variable |
    /// </summary>
    public static bool TryReadUpdateControlNotification(this GaiaV2GATTPacket packet, [NotNullWhen(true)] out GaiaNotificationPacket? controlOp, ILogger logger)
    {
        controlOp = null;
        if (packet.CommandID != V2Commands.EventNotification) return false;
        if (packet.Ack) logger.Warning("Unexpectedly received update control notification that is also flagged as Acknowledgement to one of our commands");
        // Four bytes cover the protocol byte, the operation byte and the two-byte length, so a
        // notification with no data is exactly four bytes.
        if (packet.Payload.Length < 4)
        {
            logger.Error("Insufficient payload size of {Size} for reading update control notification", packet.Payload.Length);
            return false;
        }
        using var reader = new BigEndianBinaryReader(packet.Payload);
        var protocolPacket = reader.ReadByte();
        var notificationOp = (UpdateControlOperations)reader.ReadByte();
        var dataSize = reader.ReadUInt16();
        if (protocolPacket != GaiaServiceComunication.VmUpgradeProtocolPacket)
        {
            logger.Error("Unexpected protocol packet {ProtocolPacket} for update control notification", protocolPacket);
            return false;
        }
        
        // The declared length must equal the remaining bytes exactly, so both trailing and missing
        // bytes fail; a 7-byte payload, for example, needs a dataSize of 3.
        if (reader.BytesRemaining != dataSize)
        {
            logger.Error("Update control notification data size {DataSize} does not match remaining bytes {BytesRemaining}",
                dataSize, reader.BytesRemaining);
            return false;
        }
        
        var data = reader.ReadBytes((int)reader.BytesRemaining);
        controlOp = new GaiaNotificationPacket(notificationOp, data);
        return true;
    }
}
