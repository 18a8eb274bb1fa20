// Stands in for WPF's keys (PresentationCore, Windows only) off Windows: the keys the input layer names and
// their Windows virtual-key codes, which the keyboard hook reports.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0,
        Left,
        Up,
        Right,
        Down,
    }

    public static class KeyInterop
    {
        public static int VirtualKeyFromKey(Key key)
        {
            switch (key)
            {
                case Key.Left: return 0x25;
                case Key.Up: return 0x26;
                case Key.Right: return 0x27;
                case Key.Down: return 0x28;
                default: return 0;
            }
        }
    }
}
