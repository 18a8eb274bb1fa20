/*
 * Holds the fields decoded from the 32-byte mcu image header. IMAGE_MAGIC is what the reader
 * checks first to recognise a header, and the internal setters limit changes to this assembly.
 */
namespace SyreVan.EriskayLib.FirmwareImage;

public class ImageInfoHeader
{
  internal const int IMAGE_HEADER_SIZE = 32;
  internal const uint IMAGE_MAGIC = 0x96f3b83d;

  public uint LoadAddress { get; internal set; }
  /// <summary>
  /// Byte offset where the image starts; added to ImageSize it gives the hashed payload length.
  /// </summary>
  public ushort HeaderSize { get; internal set; }
  public ushort ProtectTlvSize { get; internal set; }
  public uint ImageSize { get; internal set; }
  public IMAGE_HEADER_FLAGS Flags { get; internal set; }
  public System.Version Version { get; internal set; }

  public ImageInfoHeader(uint loadAdress, ushort headerSize, ushort protectTlvSize, uint imageSize, IMAGE_HEADER_FLAGS flags, System.Version version)
  {
    LoadAddress = loadAdress;
    HeaderSize = headerSize;
    ProtectTlvSize = protectTlvSize;
    ImageSize = imageSize;
    Flags = flags;
    Version = version;
  }
}
