/*
 * Vertical alignment choices with translated labels; Center and Middle both equal Centre, and None
 * and Unknown both equal NoChange (0).
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Common
{
    public enum VerticalAlignment
    {
        [Translate("No change", "Computer Control")]
        NoChange,
        [Translate("Top", "Computer Control")]
        Top,
        [Translate("Centre", "Computer Control")]
        Centre,
        [Translate("Bottom", "Computer Control")]
        Bottom,
        Center = Centre,
        Middle = Centre, None = NoChange,
        Unknown = NoChange
    }
}
