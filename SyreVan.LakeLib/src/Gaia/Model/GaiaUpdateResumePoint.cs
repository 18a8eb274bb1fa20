/*
 * Gaia firmware update stages stored as bytes, counting up from 0.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public enum GaiaUpdateResumePoint : byte
{
    Start,
    Validate,
    Reboot,
    /// <summary>
    /// Shares value 2 with Reboot, so the two names compare equal.
    /// </summary>
    NewFirmware = Reboot,
    PostReboot,
    Commit,
}
