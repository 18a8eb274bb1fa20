/*
 * Two vendor identifiers, named v2 and v3, stored as ushort.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public enum QCVendorID : ushort
{
    v2 = 0x0a,
    v3 = 0x1d
}
