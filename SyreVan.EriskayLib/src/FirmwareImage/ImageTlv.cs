/*
 * One type-length-value entry from the TLV area after an mcu image. The two magic numbers mark
 * which kind of TLV area begins, and Size is the 4 bytes before each entry's data.
 */
namespace SyreVan.EriskayLib.FirmwareImage;

public class ImageTlv
{
  internal const int Size = 4;
  internal const ushort IMAGE_TLV_INFO_MAGIC = 0x6907;
  internal const ushort IMAGE_TLV_PROT_INFO_MAGIC = 0x6908;

  public IMAGE_TLV_TYPE Type { get; }
  public byte Padding { get; }
  public ushort DataLength { get; } 
  public byte[] Data { get; }

  public ImageTlv(IMAGE_TLV_TYPE type, byte padding, ushort dataLength, byte[] data)
  {
    Type = type;
    Padding = padding;
    DataLength = dataLength;
    Data = data;
  }
}
