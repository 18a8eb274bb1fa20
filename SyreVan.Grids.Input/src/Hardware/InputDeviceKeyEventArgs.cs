/*
 * Input event args carrying an integer key code alongside the base timestamp; the key code cannot
 * change after construction.
 */
using System;

namespace SyreVan.Grids.Input.Hardware
{
    public class InputDeviceKeyEventArgs : InputEventArgs
    {
        private readonly int _keyCode;

        public int KeyCode
        {
            get { return _keyCode; }
        }

        public InputDeviceKeyEventArgs(int keyCode, DateTime timestamp) : base(timestamp)
        {
            _keyCode = keyCode;
        }
    }
}
