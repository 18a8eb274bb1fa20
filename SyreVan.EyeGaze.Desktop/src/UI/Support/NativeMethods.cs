using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Util
{
    [Flags]
    public enum ExtendedWindowStyles : long
    {
        None = 0,
        WS_EX_TOPMOST = 0x00000008,
        WS_EX_TRANSPARENT = 0x00000020,
        WS_EX_TOOLWINDOW = 0x00000080,
        WS_EX_LAYERED = 0x00080000,
        WS_EX_NOACTIVATE = 0x08000000,
    }

    internal static class NativeMethods
    {
        private const int GWL_EXSTYLE = -20;

        public static IntPtr GetExtendedStyle(IntPtr window, [CallerMemberName] string caller = null)
        {
            var style = GetWindowLongPtr(window, GWL_EXSTYLE);
            if (style == IntPtr.Zero)
            {
                Logger.Instance.Error($"{caller}: failed to read the window's extended style, error {Marshal.GetLastWin32Error()}");
            }
            return style;
        }

        public static void SetExtendedStyle(IntPtr window, IntPtr style, [CallerMemberName] string caller = null)
        {
            if (SetWindowLongPtr(window, GWL_EXSTYLE, style) == IntPtr.Zero && Marshal.GetLastWin32Error() != 0)
            {
                Logger.Instance.Error($"{caller}: failed to set the window's extended style, error {Marshal.GetLastWin32Error()}");
            }
        }

        [DllImport("user32.dll", SetLastError = true)] private static extern IntPtr GetWindowLongPtr(IntPtr window, int index);
        [DllImport("user32.dll", SetLastError = true)] private static extern IntPtr SetWindowLongPtr(IntPtr window, int index, IntPtr value);
    }
}
