/*
 * Holds a HID report's id byte and its length in bytes.
 */
namespace SyreVan.EriskayLib.Framework;

public class HidReportInfo(byte id, int length)
{
  public byte Id { get; } = id;
  public int Length { get; } = length;
}
