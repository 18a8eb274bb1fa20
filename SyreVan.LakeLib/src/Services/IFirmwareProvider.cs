/*
 * Returns the latest FirmwareInfo asynchronously; the result may be null.
 */
using SyreVan.LakeLib.Model;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Services;

public interface IFirmwareProvider
{
    Task<FirmwareInfo?> GetLatestFirmware();
}
