/*
 * Grid details modes New, Copy and Rename, each tagged with a Translate attribute that holds its
 * label and Grid Browser Window.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public enum GridDetailsType
    {
        [Translate("New grid", "Grid Browser Window")]
        New,

        [Translate("Copy grid", "Grid Browser Window")]
        Copy,

        [Translate("Rename grid", "Grid Browser Window")]
        Rename
    }
}
