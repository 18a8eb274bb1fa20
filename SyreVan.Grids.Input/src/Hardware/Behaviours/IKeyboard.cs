/*
 * Keyboard behaviour that raises KeyDown and KeyUp and carries a settable key mapping collection
 * taken from computer settings.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Hardware.Behaviours;

public interface IKeyboard : IInputBehaviour
{
    event EventHandler<InputDeviceKeyEventArgs> KeyDown;
    event EventHandler<InputDeviceKeyEventArgs> KeyUp;

    KeyboardMappingCollection Mapping { get; set; }
}
