/*
 * Update commit choices as bytes: Interactive 0, Cancel 1, Silent 2.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public enum UpdateCommitOptions : byte
{
    Interactive,
    Cancel,
    Silent
}
