using System;

namespace SyreVan.Grids.Input.WindowsHooks
{
    public delegate void KeyboardHookEventHandler(object sender, KeyboardHookEventArgs e);

    /// <summary>A key going down or up anywhere on the computer, as the global keyboard hook sees it.</summary>
    public class KeyboardHookEventArgs : EventArgs
    {
        /// <summary>Bit 5 of <see cref="Flags"/>: the key is already down (a repeated key down).</summary>
        public const int RepeatFlag = 0x20;

        public KeyboardHookEventArgs(int virtualKeyCode, int scanCode, int flags)
        {
            VirtualKeyCode = virtualKeyCode;
            ScanCode = scanCode;
            Flags = flags;
        }

        public int VirtualKeyCode { get; }

        public int ScanCode { get; }

        public int Flags { get; }

        /// <summary>Set to keep the key from the other programs.</summary>
        public bool Cancel { get; set; }
    }
}
