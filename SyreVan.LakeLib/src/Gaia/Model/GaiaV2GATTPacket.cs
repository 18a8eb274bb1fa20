/*
 * Gaia v2 packet of command, payload, acknowledgement flag and vendor; its header is a two-byte
 * vendor and a two-byte command, four bytes.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public record GaiaV2GATTPacket(
    V2Commands CommandID,
    byte[] Payload,
    bool Ack = false,
    QCVendorID VendorID = QCVendorID.v2)
{
    public const ushort HeaderSize = (sizeof(ushort)) + (sizeof(ushort));

    public override string ToString()
    {
        return $"[{nameof(GaiaV2GATTPacket)} CommandID:{CommandID}, PayloadLength:{Payload.Length}, Ack:{Ack}]";
    }
}
