/*
 * Parses and checks an mcu image in the MCUboot layout. ReadMcuImage reads the header with
 * ReadMcuImageHeader, rewinds and reads header plus image as one payload, then reads the TLV info
 * block that follows and its entries through ReadTlvValue. It accepts the image only if the
 * SHA-256 of that payload equals the stored SHA-256 TLV. BinaryReader reads all fields
 * little-endian, and the stream must be seekable and start at the image header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SyreVan.EriskayLib.FirmwareImage;

internal static class BinaryReadingExtensions
{
  /// <summary>
  /// https://docs.mcuboot.com/design.html#image-images
  /// </summary>
  internal static ImageInfo ReadMcuImage(this BinaryReader reader)
  {
    var header = reader.ReadMcuImageHeader();
    
    // The header bytes are part of what the stored hash covers, so the stream is rewound and
    // header and image are read together. For example, HeaderSize 32 and ImageSize 1000 give a
    // 1032-byte payload, and the stream is then left at the TLV info block.
    reader.BaseStream.Seek(0, SeekOrigin.Begin);
    var payload = reader.ReadBytes(header.HeaderSize + (int)header.ImageSize);

    var magic = reader.ReadUInt16();
    if (magic != ImageTlv.IMAGE_TLV_INFO_MAGIC &&
        magic != ImageTlv.IMAGE_TLV_PROT_INFO_MAGIC)
      throw new InvalidDataException("Expected tlv header magic number to identify the start of the tlv header");
    
    if (magic == ImageTlv.IMAGE_TLV_PROT_INFO_MAGIC)
      throw new NotImplementedException("IMAGE_TLV_PROT_INFO_MAGIC");

    var tlvs = new List<ImageTlv>();
    var totalSize = reader.ReadUInt16() - ImageInfo.TlvHeaderSize;   // Includes this size field, so subtract by 2 already read, plus the 2 not yet read

    // Example: a length field of 80 gives totalSize 76, so exactly 76 bytes must remain after the
    // 4-byte info header; trailing bytes or a short file are rejected.
    var remainingSize = reader.BaseStream.Length - reader.BaseStream.Position;
    if (totalSize != remainingSize)
      throw new InvalidDataException($"Unexpected amount of TLV data in mcu image, expected {totalSize} bytes, but have {remainingSize} remaining bytes");
    
    // Reads entries while more than ImageTlv.Size bytes remain; each ReadTlvValue call moves the
    // position by 4 plus that entry's data length.
    while (reader.BaseStream.Position < reader.BaseStream.Length - ImageTlv.Size)
      tlvs.Add(reader.ReadTlvValue());
    
    // If several SHA-256 entries exist, only the first one is used.
    var hashTlv = tlvs.FirstOrDefault(tlv => tlv.Type == IMAGE_TLV_TYPE.IMAGE_TLV_SHA256)?.Data;
    if (hashTlv == null)
      throw new InvalidDataException("No hash data found in mcu image TLVs");

    using(var sha256 = SHA256.Create())
    {
      var hashData = sha256.ComputeHash(payload);
      if (!hashData.SequenceEqual(hashTlv))
        throw new InvalidDataException("Invaid image, mcu image payload hash does not match the stored TLV hash data");
    }

    return new ImageInfo(header, payload, hashTlv);
  }
  
  internal static ImageInfoHeader ReadMcuImageHeader(this BinaryReader reader)
  {
    // Checks the whole stream length, not the bytes left after the current position, against the
    // 32-byte header size.
    if (reader.BaseStream.Length < ImageInfoHeader.IMAGE_HEADER_SIZE)
      throw new InvalidDataException($"Insufficient data for mcu image header, requires {ImageInfoHeader.IMAGE_HEADER_SIZE} bytes, but found {reader.BaseStream.Length} bytes");

    // Fields come in fixed order: magic, load address, header size, protected TLV size, image
    // size, flags, then the version parts.
    var magic = reader.ReadUInt32();
    if (magic != ImageInfoHeader.IMAGE_MAGIC)
      throw new InvalidDataException("Expected mcu image header magic number to identify the start of the mcu image header");
    
    var loadAddress = reader.ReadUInt32();
    var headerSize = reader.ReadUInt16();
    var protTlvSize = reader.ReadUInt16();
    var imageSize = reader.ReadUInt32();
    var flags = (IMAGE_HEADER_FLAGS)reader.ReadUInt32();
    var major = reader.ReadByte();
    var minor = reader.ReadByte();
    var rev = reader.ReadUInt16();
    var build = reader.ReadUInt32();
    // The 32-bit build number is cast to int. A value above int.MaxValue becomes negative, and
    // System.Version throws ArgumentOutOfRangeException for negative parts.
    var version = new System.Version(major, minor, rev, (int)build);
    
    return new ImageInfoHeader(loadAddress, headerSize, protTlvSize, imageSize, flags, version);
  }
  
  internal static ImageTlv ReadTlvValue(this BinaryReader reader)
  {
    // Only the 4-byte entry header is bounds-checked here. If the stream ends early, ReadBytes
    // returns fewer bytes than dataLength, so Data can be shorter than DataLength.
    if (reader.BaseStream.Position + ImageTlv.Size > reader.BaseStream.Length)
      throw new InvalidDataException($"Insufficient data for tlv value, requires {ImageTlv.Size} bytes, but found {reader.BaseStream.Length} bytes");
    
    var type = (IMAGE_TLV_TYPE)reader.ReadByte();
    var padding = reader.ReadByte();
    var dataLength = reader.ReadUInt16();
    var data = reader.ReadBytes(dataLength);
    
    return new ImageTlv(type, padding, dataLength, data);
  }

  internal static string ToHexString(this byte[] data)
  {
    var sb = new StringBuilder(data.Length);
    for (var i = 0; i < data.Length; i++)
      sb.Append(data[i].ToString("x2"));

    return sb.ToString();
  }
}
