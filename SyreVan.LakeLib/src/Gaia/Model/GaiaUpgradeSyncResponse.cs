/*
 * Upgrade sync reply holding the resume state, MD5 confirmation bytes and protocol version.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public record GaiaUpgradeSyncResponse(
    GaiaUpdateResumePoint State,
    byte[] Md5Confirmation,
    byte ProtocolVersion)
{
    public const ushort Size = 6;
}
