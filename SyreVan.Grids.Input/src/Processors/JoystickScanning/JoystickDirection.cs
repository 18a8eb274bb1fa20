/*
 * The four joystick directions, numbered 0 to 3 in the same order as ProgressDirection.
 */
namespace SyreVan.Grids.Input.Processors.JoystickScanning;

public enum JoystickDirection
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
}
