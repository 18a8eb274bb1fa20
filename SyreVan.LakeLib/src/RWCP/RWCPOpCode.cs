/*
 * RWCP opcodes held in the top two bits of a byte: 0x00, 0x40, 0x80, 0xC0.
 */
namespace SyreVan.LakeLib.RWCP;

public enum RWCPOpCode : byte
{
    Data        = 0,
    Synchronize = (1 << 6),
    Reset       = (2 << 6),
    Gap         = (3 << 6),
}
