/*
 * Relays raw key presses and releases as KeyDown and KeyUp events carrying the key code and
 * timestamp; with no listeners nothing is raised, and Mapping is only stored here for other code
 * to read.
 */
using System;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;


namespace SyreVan.Grids.Input.Hardware.Behaviours
{
    public class Keyboard : IKeyboard
    {
        public event EventHandler<InputDeviceKeyEventArgs> KeyDown;
        public event EventHandler<InputDeviceKeyEventArgs> KeyUp;

        public KeyboardMappingCollection Mapping { get; set; }

        public void OnKeyDown(int keyCode, DateTime timestamp)
        {
            KeyDown?.Invoke(this, new InputDeviceKeyEventArgs(keyCode, timestamp));
        }

        public void OnKeyUp(int keyCode, DateTime timestamp)
        {
            KeyUp?.Invoke(this, new InputDeviceKeyEventArgs(keyCode, timestamp));
        }
    }
}
