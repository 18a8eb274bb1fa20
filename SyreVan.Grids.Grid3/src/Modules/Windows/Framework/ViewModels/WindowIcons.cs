/*
 * Window icon image paths, each starting with a backslash; because they are const, the strings are
 * copied into each calling assembly at compile time.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public static class WindowIcons
    {
        public const string Grid3 = @"\Resources\WindowIcons\grid3.png";
        public const string Edit = @"\Resources\WindowIcons\edit.png";
        public const string Settings = @"\Resources\WindowIcons\settings.png";
        public const string Help = @"\Resources\WindowIcons\help.png";
    }
}
