/*
 * Pairs an update response code with its raw data bytes.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public record GaiaMessagePacket(
    UpdateResponseCodes ResponseCode,
    byte[] Data);
