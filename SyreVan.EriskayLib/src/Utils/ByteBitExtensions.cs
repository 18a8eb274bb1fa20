/*
 * Tests and sets single bits of a byte by zero-based index; EnableBit writes through ref, so the
 * caller's variable changes.
 */
namespace SyreVan.EriskayLib.Utils;

public static class ByteBitExtensions
{
    public static bool HasBit(this byte value, int bitIndex)
    {
        var mask = (byte)(1 << bitIndex);
        return (value & mask) == mask;
    }

    public static void EnableBit(this ref byte value, int bitIndex, bool enabled = true)
    {
        if (enabled)
            value |= (byte)(1 << bitIndex);
        else
            value &= (byte)~(1 << bitIndex);
    }
}
