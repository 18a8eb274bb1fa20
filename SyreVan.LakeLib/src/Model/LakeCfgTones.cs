/*
 * Tones setting as a byte, where Enabled is 0 and Disabled 1.
 */
namespace SyreVan.LakeLib.Model;

public enum LakeCfgTones : byte
{
    Enabled,
    Disabled
}
