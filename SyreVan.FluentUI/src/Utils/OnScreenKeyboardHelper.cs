/*
 * Shows the touch keyboard by starting TabTip.exe, or osk.exe where TabTip is unavailable, and
 * closes it by sending a close command to the window found by TabTip's window class. On Windows 10
 * or later, it first makes sure the per-user TabletTip value EnableDesktopModeAutoInvoke is 1.
 * Failures in that registry step and in the osk folder search are logged, not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SyreVan.Logging;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.FluentUI.Utils
{
    /// <summary>
    /// Microsoft have not exposed any method of invoking the virtual keyboard programatticaly on the desktop
    /// therefore this class invokes the TabTip process (or osk on older systems) and closes its window using win32 calls
    /// </summary>
    public static class OnScreenKeyboardHelper
    {
        /// <summary>
        /// Used alone with a null window title, so FindWindow matches any window of this class
        /// whatever its caption.
        /// </summary>
        private const string TabTipWindowClassName = "IPTip_Main_Window";

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string sClassName, string sAppName);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, uint msg, int wParam, int lParam);

        public static void CloseOnScreenKeyboard()
        {
            // Send a window close system command
            SendMessage((int)GetTabTipWindowHandle(), 0x0112, 0xF060, 0);
        }

        public static void OpenOnScreenKeyboard()
        {
            if (CultureHelper.IsWindows10OrAbove)
            {
                try
                {
                    // The key is opened writable so the value can be set; a missing key gives null
                    // and skips the whole step.
                    using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\TabletTip\1.7", true))
                    {
                        if (key != null)
                        {
                            var val = key.GetValue("EnableDesktopModeAutoInvoke");
                            // Anything but the integer 1 is rewritten as a DWORD 1, including a
                            // missing value or one stored as another type. Any running TabTip
                            // process is then killed. When the value is already 1, nothing is
                            // killed.
                            if ((val is int) == false || ((int)val) != 1)
                            {
                                key.SetValue("EnableDesktopModeAutoInvoke", 1, RegistryValueKind.DWord);

                                var tprocess = Process.GetProcessesByName("TabTip").FirstOrDefault();
                                tprocess?.Kill();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only logged; the keyboard is still started below.
                    Logger.Instance.Error($"Failed to read, set EnableDesktopModeAutoInvoke registry value or kill TabTip process - {ex}");
                }
            }

            // ProgramW6432 names the 64-bit Program Files folder even to a 32-bit process. Where
            // it is unset, this process's own Program Files folder is used.
            string tabTipPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Common Files", "Microsoft Shared", "ink", "TabTip.exe");

            // TabTip is started only on Windows 8 or later and only when the file exists;
            // otherwise osk.exe is used.
            if (CultureHelper.IsWindows8OrAbove && File.Exists(tabTipPath))
            {
                ProcessStarter.StartWithLogging(tabTipPath, null, true, false);
            }
            else
            {
                string osk;

                if (Environment.Is64BitOperatingSystem)
                {
                    // Windows 7 x64
                    try
                    {
                        // Takes the first winsxs folder whose name matches the 64-bit osk pattern.
                        // With no match, First throws, the error is logged and no keyboard is
                        // started.
                        osk = Directory.GetDirectories(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "winsxs"), "amd64_microsoft-windows-osk_*").First();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Error($"Failed to get x64 OSK folder - {ex}");
                        return;
                    }
                }
                else
                {
                    // On a 32-bit system, osk.exe is taken from the system folder.
                    osk = Environment.GetFolderPath(Environment.SpecialFolder.System);
                }
                ProcessStarter.StartWithLogging(Path.Combine(osk, "osk.exe"), null, true, false);
            }
        }

        private static IntPtr GetTabTipWindowHandle()
        {
            return FindWindow(TabTipWindowClassName, null);
        }
    }
}
