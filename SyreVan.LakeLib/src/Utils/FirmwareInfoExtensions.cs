using SyreVan.LakeLib.Model;
using System.Security.Cryptography;
using Serilog;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Utils;

public static class FirmwareInfoExtensions
{
    // Calculate the MD5 checksum for use in the 'verify header' step of the update process.
    public static bool TryCalculateMd5(this FirmwareInfo info, out byte[] md5, ILogger? logger = null)
    {
        // Minor hack to access the whole array at once. md5 should be exactly 16 bytes.
        md5 = [];
        Array.Resize(ref md5, 16);

        if (!MD5.TryHashData(info.Data, md5, out var bytesWritten) || bytesWritten < md5.Length)
        {
            logger?.Error("Failed to calculate MD5 for firmware info of length {Length} and version {Version}", info.Data.Length, info.Version);
            return false;
        }

        return true;
    }
}
