/*
 * ActivateAutoContent is the ID value joined with .Activate, written out literally.
 */
namespace SyreVan.Grids.Storage.PlugIns.AutoContent;

public static class AutoContentConstants
{
    public const string ID = "AutoContent";
    internal const string ActivateAutoContent = "AutoContent.Activate";
}
