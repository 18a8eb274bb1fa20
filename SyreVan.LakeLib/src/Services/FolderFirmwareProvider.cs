using SyreVan.LakeLib.Model;
using System.Text.RegularExpressions;

namespace SyreVan.LakeLib.Services;

/// <summary>
/// Offers the Lake firmware kept in a folder: of its upgrade files (<c>*.bin</c>) whose names end in their
/// version (e.g. <c>Lake-1.4.bin</c>), the one of the highest version. A folder without one offers none.
/// </summary>
public class FolderFirmwareProvider : IFirmwareProvider
{
    private static readonly Regex VersionAtEnd = new(@"\d+(\.\d+){1,3}$");

    public FolderFirmwareProvider(string folder)
    {
        Folder = folder;
    }

    public string Folder { get; }

    public async Task<FirmwareInfo?> GetLatestFirmware()
    {
        if (!Directory.Exists(Folder))
        {
            return null;
        }

        var latest = Directory.EnumerateFiles(Folder, "*.bin")
            .Select(file => (file, version: Version.TryParse(VersionAtEnd.Match(Path.GetFileNameWithoutExtension(file)).Value, out var version) ? version : null))
            .Where(f => f.version != null)
            .DefaultIfEmpty()
            .MaxBy(f => f.version);

        return latest.file == null ? null : new FirmwareInfo(await File.ReadAllBytesAsync(latest.file), latest.version!);
    }
}
