/*
 * Finds the tracker by matching USB device descriptions against known name fragments, and stops
 * the tracker's server process by name, waiting a bounded time for it to exit.
 */
namespace SyreVan.EyeGaze.Desktop.MyGaze;

using System;
using System.Diagnostics;
using System.Linq;
using SyreVan.EyeGaze.Util;

public static class MyGazeConnectionHelper
{
        private static readonly TimeSpan _killServerTimeout = TimeSpan.FromSeconds(6);
        private static readonly string[] _deviceNames = new []{"SMI RED Camera", "SMI Series", "RED"};
        private const string ServerProcessName = "iViewNG-Server";

        public static bool IsUsbDeviceDetected()
        {
            return GetUsbDevice() != null;
        }

        public static USBDeviceInfo GetUsbDevice()
        {
            // Returns the first device whose description contains any fragment, using
            // case-sensitive matching. A null description never matches because of the == true
            // test.
            return USBDeviceInfo.GetUSBDevices().FirstOrDefault(device => _deviceNames.Any(id => device.Description?.Contains(id) == true));
        }

    /// <summary>
    /// Kills one matching process, then polls every 250 ms until no matching process remains or 6
    /// seconds pass, and returns either way.
    /// </summary>
    public static void KillEyeGazeServer()
        {
            GetMyGazeServerProcess()?.Kill();
            var start = DateTime.Now;
            while (DateTime.Now - start < _killServerTimeout && GetMyGazeServerProcess() != null)
            {
                System.Threading.Thread.Sleep(250);
            }
        }

        private static Process GetMyGazeServerProcess()
        {
            // Matches any process whose name contains the server name and returns only the first
            // one.
            return Process.GetProcesses().FirstOrDefault(p => p.ProcessName.Contains(ServerProcessName));
        }
    }
