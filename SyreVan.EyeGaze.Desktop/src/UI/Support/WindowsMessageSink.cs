using System;

namespace SyreVan.UI
{
    /// <summary>The Windows messages that reach the program's main window, for parts that follow system events.</summary>
    public static class WindowsMessageSink
    {
        public delegate void SystemEventHandler(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled);

        public static event SystemEventHandler SystemEvent;

        public static void RaiseSystemEvent(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            SystemEvent?.Invoke(hWnd, msg, wParam, lParam, ref handled);
        }
    }
}
