/*
 * Lists three scroll step sizes, each with display text from the "Web Browser Navigation Commands"
 * group.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    #region Enumerations

    public enum ScrollMovementSize
    {
        [Translate(nameof(Small), "Web Browser Navigation Commands")]
        Small,

        [Translate(nameof(Medium), "Web Browser Navigation Commands")]
        Medium,

        [Translate(nameof(Large), "Web Browser Navigation Commands")]
        Large
    }

    #endregion Enumerations
}
