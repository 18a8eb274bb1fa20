/*
 * A byte count and a file offset to request; Size totals two uints, which is eight bytes.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public record GaiaDataRequest(
    uint NumberOfBytes,
    uint FileOffset)
{
    public const ushort Size = (sizeof(uint)) + (sizeof(uint));
}
