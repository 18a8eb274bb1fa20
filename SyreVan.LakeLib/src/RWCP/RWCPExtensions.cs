/*
 * Converts between raw bytes and RWCPSegment, where the first byte is a header holding the opcode
 * in the top two bits and the sequence number in the low six bits, and the remaining bytes are the
 * payload.
 */
using SyreVan.Utils;
using System.Diagnostics.CodeAnalysis;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.RWCP;

public static class RWCPExtensions
{
    public static bool TryParseRWCPSegment(this byte[] data, [NotNullWhen(true)] out RWCPSegment? segment, ILogger logger)
    {
        segment = null;

        if (data.Length == 0)
        {
            logger.Error("Failed to parse RWCP segment, no data)");
            return false;
        }

        // The opcode stays in its bit position unshifted: header 0x85 gives opcode value 0x80 and
        // sequence 5.
        var opCode = (RWCPOpCode)(data[0] & RWCPConstants.SEGMENT_HEADER_MASK_OPCODE);

        if (!Enum.IsDefined(opCode))
        {
            logger.Error("Failed to parse RWCP segment, invalid opcode {OpCode})", opCode);
            return false;
        }

        var sequence = (byte)(data[0] & RWCPConstants.SEGMENT_HEADER_MASK_SEQ_NUMBER);
        // A one-byte segment gets an empty payload.
        var payload = data.Length > 1 ? data[1..] : [];

        segment = new RWCPSegment(opCode, sequence, payload);
        return true;
    }

    public static byte[] ToBytes(this RWCPSegment segment)
    {
        using var writer = new BigEndianBinaryWriter();
        // The sequence is masked to six bits, so 65 is written as 1.
        var headerByte = (byte)((segment.Sequence & RWCPConstants.SEGMENT_HEADER_MASK_SEQ_NUMBER) |
                                ((byte)segment.OpCode & RWCPConstants.SEGMENT_HEADER_MASK_OPCODE));

        ((BinaryWriter)writer).Write(headerByte);
        ((BinaryWriter)writer).Write(segment.Payload);

        return writer.ToBytes();
    }
}
