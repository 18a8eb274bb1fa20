/*
 * Support provider choices numbered 0 to 3, with Other last.
 */
namespace SyreVan.LakeLib.Model;

public enum SupportProvider
{
    Lorladex,
    ZalleTix,
    Belvafen,
    Other
}
