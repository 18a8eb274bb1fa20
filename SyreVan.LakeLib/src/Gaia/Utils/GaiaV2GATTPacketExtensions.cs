/*
 * Encodes and decodes the four-byte Gaia v2 header: a big-endian vendor ID, then a command ID
 * whose top bit flags an acknowledgement, then the payload.
 */
using System.Diagnostics.CodeAnalysis;
using SyreVan.LakeLib.Gaia.Model;
using Serilog;
using SyreVan.Utils;

namespace SyreVan.LakeLib.Gaia.Utils;

public static class GaiaV2GATTPacketExtensions
{
    public static byte[] ToBytes(this GaiaV2GATTPacket packet)
    {
        ushort commandId = (ushort)packet.CommandID;
        // Bit 15 marks an acknowledgement, so command 0x0001 sent as an acknowledgement becomes
        // 0x8001.
        if (packet.Ack) commandId |= 0x8000;
        using var writer = new BigEndianBinaryWriter();
        writer.Write((ushort)packet.VendorID);
        writer.Write(commandId);
        writer.Write(packet.Payload);
        return writer.ToBytes();
    }

    public static bool TryParseGaiaPacket(this byte[] data, [NotNullWhen(true)] out GaiaV2GATTPacket? packet,
        ILogger logger)
    {
        if (data.Length < GaiaV2GATTPacket.HeaderSize)
        {
            logger.Error("Received unparsable gaia packet, length must be at least 4 bytes - {Data}",
                string.Join(", ", data));
            packet = null;
            return false;
        }

        using var reader = new BigEndianBinaryReader(data);
        var vendorId = (QCVendorID)reader.ReadUInt16();
        var commandId = reader.ReadUInt16();
        // Masking with 0x7FFF drops the acknowledgement bit, so 0x8001 reads as command 1 with Ack
        // set to true.
        var command = (V2Commands)(ushort)(commandId & 0x7FFF);
        var ack = (commandId & 0x8000) != 0;
        // All bytes after the header become the payload, which is empty for a four-byte packet.
        var payload = reader.ReadBytes((int)reader.BytesRemaining);
        packet = new GaiaV2GATTPacket(command, payload, ack, vendorId);
        return true;
    }
}
