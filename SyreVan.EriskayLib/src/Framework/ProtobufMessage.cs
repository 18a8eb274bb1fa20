/*
 * Frames a protobuf payload as a fixed-size HID report: report id byte, payload length byte,
 * payload, then zero padding up to the report size. The implicit byte[] conversion builds that
 * frame, and FromBytes reads one back.
 */
using System.IO;

namespace SyreVan.EriskayLib.Framework;

public class ProtobufMessage
{
  private const int FieldsSize = 2;
  private readonly int _reportSize;

  public byte ReportId { get; }
  public byte ProtobufDataSize { get; }
  public byte[] ProtobufData { get; }

  public ProtobufMessage(byte reportId, byte[] protobufData, int reportSize)
  {
    ReportId = reportId;
    ProtobufDataSize = (byte)protobufData.Length;
    ProtobufData = protobufData;
    _reportSize = reportSize;
    var messageSize = FieldsSize + protobufData.Length;
    // The two header bytes count toward the limit, so a 64-byte report holds at most 62 payload
    // bytes.
    if (messageSize > _reportSize)
      throw new InvalidDataException($"{nameof(ProtobufMessage)} size of {messageSize} exceeds report size of {_reportSize}");
  }

  public static implicit operator byte[](ProtobufMessage message)
  {
    using var ms = new MemoryStream();
    using var bw = new BinaryWriter(ms);
    
    bw.Write(message.ReportId);
    bw.Write(message.ProtobufDataSize);
    bw.Write(message.ProtobufData);
    
    // Must be a fixed packet size.
    bw.Write(new byte[message._reportSize - FieldsSize - message.ProtobufDataSize]); // fill remaining capacity with pad
    return ms.ToArray();
  }

  public static ProtobufMessage FromBytes(byte[] data)
  {
    using var ms = new MemoryStream(data);
    using var br = new BinaryReader(ms);

    var reportId = br.ReadByte();
    var dataSize = br.ReadByte();
    var dataBytes = br.ReadBytes(dataSize);
    // The incoming buffer length is taken as the report size, so a reply is accepted if its stated
    // payload fits with the two header bytes.
    return new ProtobufMessage(reportId, dataBytes, data.Length);
  }
}
