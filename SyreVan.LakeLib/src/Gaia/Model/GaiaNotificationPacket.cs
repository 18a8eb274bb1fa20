/*
 * An update control operation with its data bytes; the header is a one-byte operation and a
 * two-byte length, three bytes in all.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public record GaiaNotificationPacket(
    UpdateControlOperations Operation,
    byte[] Data)
{
    public const ushort HeaderSize = (sizeof(byte)) + (sizeof(ushort));

    public GaiaNotificationPacket(UpdateControlOperations operation) : this(operation, [])
    {
    }

    public override string ToString()
    {
        return $"[{nameof(GaiaNotificationPacket)} Operation:{Operation}, DataLength:{Data.Length}]";
    }
}
