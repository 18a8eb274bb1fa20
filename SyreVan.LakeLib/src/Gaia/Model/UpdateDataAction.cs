/*
 * Byte flag for update data, where NoAbort is 0 and Abort is 1.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public enum UpdateDataAction : byte
{
    NoAbort,
    Abort
}
