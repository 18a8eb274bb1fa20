/*
 * A single protocol segment of opcode, sequence and payload, which serializes with a one-byte
 * header.
 */
namespace SyreVan.LakeLib.RWCP;

public record RWCPSegment(RWCPOpCode OpCode, byte Sequence, byte[] Payload)
{
    public const ushort HeaderSize = sizeof(byte);

    public override string ToString()
    {
        return $"[{nameof(RWCPSegment)}] OpCode:{OpCode}, Sequence:{Sequence}, PayloadLength:{Payload.Length}";
    }
}
