/*
 * Key action choices: press and release, press only, or release only; Down, Press and Up alias
 * these.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl;

public enum AdvancedKeyAction
{
    [Translate("Press and release", "Computer Control Descriptions")]
    KeyPress,
    [Translate("Press", "Computer Control Descriptions")]
    KeyDown,
    [Translate("Release", "Computer Control Descriptions")]
    KeyUp,
    Down = KeyDown, Press = KeyPress, Up = KeyUp
}
