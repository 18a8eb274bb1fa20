/*
 * Carries a zero-based switch index fixed at construction, plus an IsLongHold flag that can be set
 * afterwards.
 */
using System;

namespace SyreVan.Grids.Input.Hardware
{
    public class InputDeviceButtonEventArgs : InputEventArgs
    {
        public int ButtonIndex { get; }

        public bool IsLongHold { get; set; }

        public InputDeviceButtonEventArgs(int buttonIndex, DateTime timestamp) : base(timestamp)
        {
            ButtonIndex = buttonIndex;
        }
    }
}
