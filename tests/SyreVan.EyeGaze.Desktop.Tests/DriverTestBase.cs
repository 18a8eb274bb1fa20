using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.App;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>
    /// The program's eye gaze service (the real factory and drivers) over the stand-in trackers, registered as the
    /// program registers it, on a 1920x1080 screen.
    /// </summary>
    public abstract class DriverTestBase : IDisposable
    {
        protected static readonly Int32Rect Screen = new Int32Rect(0, 0, 1920, 1080);
        protected readonly EyeGazeDeviceFactory Factory;
        protected readonly HeadlessDispatcher Dispatcher = new HeadlessDispatcher();
        protected readonly Settings Settings;
        private readonly List<Process> _processes = new List<Process>();

        protected DriverTestBase()
        {
            Repository.Clear();
            Factory = new EyeGazeDeviceFactory(new HardwareEvents(), Screen);
            ServiceContainer.GlobalInstance.AddService<IDispatcher>(Dispatcher);
            ServiceContainer.GlobalInstance.AddService<IEyeGazeDeviceFactory>(Factory);
            Settings = new Settings { CalibrationsFolder = Directory.CreateTempSubdirectory().FullName };
        }

        /// <summary>The service as the program fetches it.</summary>
        protected static IEyeGazeDeviceFactory Service => ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>();

        protected IEyeGazeCamera Connect(EyeGazeCameraType type)
        {
            Settings.SelectedCamera = type;
            var camera = Factory.CreateEyeGazeDevice(Settings);
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Connected, 20);
            return camera;
        }

        /// <summary>A camera that tries to connect and gives up.</summary>
        protected IEyeGazeCamera FailToConnect(EyeGazeCameraType type)
        {
            Settings.SelectedCamera = type;
            var camera = Factory.CreateEyeGazeDevice(Settings);
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Connecting || camera.Status == EyeGazeDeviceStatus.Disconnecting);
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Disconnected, 20);
            return camera;
        }

        /// <summary>Does the action (the user's part) until the camera sends a frame that matches.</summary>
        protected static FrameEventArgs NextFrame(IEyeGazeCamera camera, Func<FrameEventArgs, bool> match, Action act)
        {
            var frames = new BlockingCollection<FrameEventArgs>();
            EventHandler<FrameEventArgs> handler = (s, e) => frames.Add(e);
            camera.FrameReceived += handler;
            try
            {
                var end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end)
                {
                    act();
                    if (frames.TryTake(out var frame, 100) && match(frame))
                        return frame;
                }
                throw new TimeoutException("No matching frame came");
            }
            finally
            {
                camera.FrameReceived -= handler;
            }
        }

        /// <summary>The user looks at each calibration target as the calibrator shows it.</summary>
        protected static void FollowTargets(IEyeGazeCamera camera, Action<Point> look)
        {
            ((IClientControlledCalibrator)camera.Calibrator).TargetChanged += (s, e) => look(e.PointPosition);
        }

        protected static void PlugInUsb(string description, string manufacturer, string caption = null)
        {
            Repository.Add("Win32_PnPEntity", new Dictionary<string, object>
            {
                ["PNPDeviceID"] = @"USB\VID_0000&PID_0001\1",
                ["DeviceID"] = @"USB\VID_0000&PID_0001\1",
                ["Description"] = description,
                ["Caption"] = caption ?? description,
                ["Manufacturer"] = manufacturer,
            });
        }

        /// <summary>Starts a process of the given name (the manufacturer's tracking program stands as a sleeping process).</summary>
        protected void StartProcessNamed(string name)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, name);
            File.Copy("/bin/sleep", path);
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
            _processes.Add(Process.Start(path, "120"));
            WaitUntil(() => Process.GetProcessesByName(name).Any());
        }

        protected static void WaitUntil(Func<bool> condition, double seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The condition did not come true in time");
                Thread.Sleep(10);
            }
        }

        public virtual void Dispose()
        {
            Factory.Dispose();
            Dispatcher.Dispose();
            foreach (var process in _processes.Where(p => !p.HasExited))
                process.Kill();
        }
    }
}
