/*
 * Holds an mcu image that passed parsing and hash checking: its header, the header-plus-image
 * payload bytes and the stored SHA-256. ReadFromFile opens a file, parses it with ReadMcuImage,
 * and returns false with a logged error instead of throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib.FirmwareImage;

public class ImageInfo
{
  /// <summary>
  /// The TLV info header is a 2-byte magic plus a 2-byte total length, and that length counts these
  /// 4 bytes too.
  /// </summary>
  public const int TlvHeaderSize = 4;

  public byte[] Payload { get; }
  public byte[] HashData { get; }
  public ImageInfoHeader Header { get; }

  public string Hash => HashData.ToHexString();

  public ImageInfo(ImageInfoHeader header, byte[] payload, byte[] hashData)
  {
    Header = header;
    Payload = payload;
    HashData = hashData;
  }
  
  public static bool ReadFromFile(string filePath, [NotNullWhen(true)] out ImageInfo? image)
  {
    try
    {
      using var reader = new BinaryReader(File.OpenRead(filePath));
      image = reader.ReadMcuImage();
      return true;
    }
    catch (InvalidDataException ex)
    {
      Logger.Instance.Error($"Mcu image from \"{filePath}\" was found to be in an invalid format - {ex.Message}");
    }
    catch (Exception ex)
    {
      Logger.Instance.Error($"Error reading mcu image from \"{filePath}\" - {ex}");
    }

    image = null;
    return false;
  }
}
