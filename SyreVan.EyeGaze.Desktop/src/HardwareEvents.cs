using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop
{
    /// <summary>
    /// The computer's power changes (Windows' power-mode events) and device changes (Windows' device-change
    /// messages, passed on by the main window) for the eye gaze cameras. A headless program has neither.
    /// </summary>
    public sealed class HardwareEvents : IHardwareEvents, IDisposable
    {
        private const int WM_DEVICECHANGE = 0x0219;

        public HardwareEvents()
        {
#if WINDOWS
            Microsoft.Win32.SystemEvents.PowerModeChanged += OnPowerModeChanged;
            SyreVan.UI.WindowsMessageSink.SystemEvent += OnSystemEvent;
#endif
        }

        public event EventHandler<PowerModeChangedEventArgs> PowerModeChanged;

        public event EventHandler HardwareChanged;

        /// <summary>Takes a window message; a device change raises <see cref="HardwareChanged"/>.</summary>
        public void OnWindowMessage(int msg)
        {
            if (msg == WM_DEVICECHANGE)
            {
                HardwareChanged?.Invoke(this, EventArgs.Empty);
            }
        }

#if WINDOWS
        private void OnSystemEvent(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) => OnWindowMessage(msg);

        private void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend || e.Mode == Microsoft.Win32.PowerModes.Resume)
            {
                PowerModeChanged?.Invoke(this, new PowerModeChangedEventArgs(e.Mode == Microsoft.Win32.PowerModes.Suspend));
            }
        }
#endif

        public void Dispose()
        {
#if WINDOWS
            Microsoft.Win32.SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            SyreVan.UI.WindowsMessageSink.SystemEvent -= OnSystemEvent;
#endif
        }
    }
}
