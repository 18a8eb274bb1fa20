/*
 * Fetches a firmware image and its version; either result may be null.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Services;

public interface IFirmwareDownloadService
{
    Task<byte[]?> DownloadFirmware();
    Task<Version?> GetFirmwareVersion();
}
