/*
 * Pairs a firmware image's bytes with its version; ToString shows the byte count, not the
 * contents.
 */
namespace SyreVan.LakeLib.Model;

public class FirmwareInfo
{
    public byte[] Data { get; }
    public Version Version { get; }

    public FirmwareInfo(byte[] data, Version version)
    {
        Data = data;
        Version = version;
    }

    public override string ToString() => $"FirmwareInfo({Data.Length}, {Version})";
}
