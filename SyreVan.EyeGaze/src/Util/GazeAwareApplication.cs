using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>
    /// Keeps this program's gaze aware windows and devices. The focus among applications belongs to the window
    /// system; without one this program keeps the focus, so <see cref="FocusChanged"/> is not raised and no other
    /// gaze aware application is known.
    /// </summary>
    public static class GazeAwareApplication
    {
        private static readonly object _lock = new object();
        private static readonly List<IGazeAwareDevice> _devices = new List<IGazeAwareDevice>();
        private static readonly HashSet<IntPtr> _windows = new HashSet<IntPtr>();

        public static event EventHandler FocusChanged;

        public static IDisposable RegisterDevice(IGazeAwareDevice device)
        {
            lock (_lock)
            {
                _devices.Add(device);
            }
            return new DisposeAction(() =>
            {
                lock (_lock)
                {
                    _devices.Remove(device);
                }
            });
        }

        public static void RegisterWindowAsGazeAware(IntPtr windowHandle)
        {
            lock (_lock)
            {
                _windows.Add(windowHandle);
            }
        }

        public static void UnregisterWindowAsGazeAware(IntPtr windowHandle)
        {
            lock (_lock)
            {
                _windows.Remove(windowHandle);
            }
        }

        public static bool IsFocused()
        {
            return true;
        }

        public static bool CanDetectOtherGazeAwareApplications()
        {
            return false;
        }
    }
}
