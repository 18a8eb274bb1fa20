/*
 * Fixed, named jump destinations the command editor can refer to.
 */
namespace SyreVan.Grids.Grid3.Modules.CommandEditor;

public enum SpecialJumpTarget
{
    Home,
    Keyboard,
    Back
}
