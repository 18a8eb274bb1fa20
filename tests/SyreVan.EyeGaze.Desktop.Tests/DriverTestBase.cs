/*
 * Sets up, before each test, the program's eye gaze service as the program reaches it. The
 * constructor clears Repository and registers a recording logger, a headless dispatcher and an
 * ObservedFactory in the global ServiceContainer, with a fresh calibrations folder in Settings.
 * Tests connect a camera of a chosen type and run the tracker until a matching frame arrives;
 * FollowTargets lets ObservedFactory make the user look at each calibration target. PlugInUsb adds
 * a Win32_PnPEntity entry, StartProcessNamed runs a process under a given name, and WaitUntil
 * polls with a deadline. Dispose saves the log and tears down the factory, the dispatcher and the
 * started processes.
 */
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
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.App;
using SyreVan.Logging;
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
        /// <summary>
        /// Calibration targets and gaze points are in these pixels; EyeTechTests turns them into
        /// percentages of this width and height.
        /// </summary>
        protected static readonly Int32Rect Screen = new Int32Rect(0, 0, 1920, 1080);
        protected readonly ObservedFactory Factory;
        protected readonly RecordingLogger Log = new RecordingLogger();
        protected readonly HeadlessDispatcher Dispatcher = new HeadlessDispatcher();
        protected readonly Settings Settings;
        private readonly List<Process> _processes = new List<Process>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; clearing the
        /// static Repository removes any entry PlugInUsb added in an earlier test.
        /// </summary>
        protected DriverTestBase()
        {
            Repository.Clear();
            ServiceContainer.GlobalInstance.AddService<ILogger>(Log);
            Factory = new ObservedFactory(new HardwareEvents(), Screen);
            ServiceContainer.GlobalInstance.AddService<IDispatcher>(Dispatcher);
            ServiceContainer.GlobalInstance.AddService<IEyeGazeDeviceFactory>(Factory);
            // Each test gets a new, empty temp folder, so calibrations saved by one test are not
            // there for the next.
            Settings = new Settings { CalibrationsFolder = Directory.CreateTempSubdirectory().FullName };
        }

        /// <summary>The service as the program fetches it.</summary>
        protected static IEyeGazeDeviceFactory Service => ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>();

        /// <summary>
        /// Selects the type in the shared Settings, which later calibration processes also receive,
        /// then waits up to 20 seconds for Connected, or throws TimeoutException.
        /// </summary>
        protected IEyeGazeCamera Connect(EyeGazeCameraType type)
        {
            Settings.SelectedCamera = type;
            var camera = Factory.CreateEyeGazeDevice(Settings);
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Connected, 20);
            return camera;
        }

        /// <summary>A camera that tries to connect and gives up, with the status it tells the user.</summary>
        protected IEyeGazeCamera FailToConnect(EyeGazeCameraType type, string statusText)
        {
            Settings.SelectedCamera = type;
            var camera = Factory.CreateEyeGazeDevice(Settings);
            // Only the ending of the line is matched, so it may come at any log level; the status
            // is asserted only after the line appears, with up to 20 seconds to wait.
            WaitUntil(() => Log.Lines.Any(l => l.EndsWith("eye gaze device disconnected")), 20);
            Assert.Equal(EyeGazeDeviceStatus.Disconnected, camera.Status);
            Assert.Equal(statusText, camera.StatusText);
            return camera;
        }

        /// <summary>Does the action (the user's part) until the camera sends a frame that matches.</summary>
        protected static FrameEventArgs NextFrame(IEyeGazeCamera camera, Func<FrameEventArgs, bool> match, Action act)
        {
            // Frames arrive on the driver's threads and queue here. Each loop runs the action once
            // and takes at most one frame, waiting up to 100 ms. A frame that does not match is
            // dropped, and the action repeats until a match arrives or 10 seconds pass.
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
                // Unsubscribed in every case, so the handler stops filling this queue once the
                // method returns.
                camera.FrameReceived -= handler;
            }
        }

        /// <summary>The user looks at each calibration target as the calibration window shows it.</summary>
        protected void FollowTargets(Action<Point> look)
        {
            // Takes effect on the next calibration, inside ObservedFactory.ShowCalibrationWindow.
            Factory.UserLooksAt = look;
        }

        protected static void PlugInUsb(string description, string manufacturer, string caption = null)
        {
            // Both IDs use the same fixed string; Caption falls back to the description when none
            // is given.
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
            // Needs a Unix system. /bin/sleep is copied under the given file name, so the process
            // is listed under that name, and it is made executable by its owner.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, name);
            File.Copy("/bin/sleep", path);
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
            // Sleeps for 120 seconds unless Dispose kills it first.
            _processes.Add(Process.Start(path, "120"));
            // Returns only once a process of that name is listed.
            WaitUntil(() => Process.GetProcessesByName(name).Any());
        }

        /// <summary>
        /// The condition is checked before the deadline, so one that is already true returns at
        /// once. Otherwise it polls every 10 ms and throws TimeoutException once the given seconds
        /// have passed.
        /// </summary>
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
            // Named after the concrete test class, for example eyegaze-AleaTests.log; each test
            // overwrites it, so it holds the log of the last test of that class that ran.
            File.WriteAllLines(Path.Combine(Path.GetTempPath(), "eyegaze-" + GetType().Name + ".log"), Log.Lines);
            Factory.Dispose();
            Dispatcher.Dispose();
            // Only processes that are still running are killed.
            foreach (var process in _processes.Where(p => !p.HasExited))
                process.Kill();
        }
    }
}

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>The program's factory, with the user in front of the calibration window looking at each target.</summary>
    public sealed class ObservedFactory : EyeGazeDeviceFactory
    {
        /// <summary>
        /// Built just like the base factory; only the calibration window behaves differently.
        /// </summary>
        public ObservedFactory(IHardwareEvents hardwareEvents, Int32Rect screen) : base(hardwareEvents, screen)
        {
        }

        public Action<Point> UserLooksAt { get; set; }

        /// <summary>
        /// Hooks TargetChanged before the base window runs, so the first target is seen too. It
        /// unhooks in finally, even when the window throws. With UserLooksAt null, nothing is
        /// looked at.
        /// </summary>
        public override CalibrationResult ShowCalibrationWindow(IEyeGazeCamera camera, IEyeGazeSettings settings, IClientControlledCalibrator calibrator,
            IEnumerable<CalibrationPointResult> recalibrationPoints, ClosableViewModelBase parent, LastCalibrationInfo lastCalibrationInfo = null)
        {
            EventHandler<TargetChangedEventArgs> look = (s, e) => UserLooksAt?.Invoke(e.PointPosition);
            calibrator.TargetChanged += look;
            try
            {
                return base.ShowCalibrationWindow(camera, settings, calibrator, recalibrationPoints, parent, lastCalibrationInfo);
            }
            finally
            {
                calibrator.TargetChanged -= look;
            }
        }
    }

    /// <summary>The program's log, kept for the tests.</summary>
    public sealed class RecordingLogger : ILogger
    {
        /// <summary>
        /// Any thread may enqueue; Lines copies the queue as it stands at that moment, so lines
        /// logged later are not seen.
        /// </summary>
        private readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();
        public IEnumerable<string> Lines => _lines.ToArray();
        /// <summary>
        /// Each line starts with its level; the feature argument is ignored.
        /// </summary>
        public void Trace(string message, string feature = null) => _lines.Enqueue("TRACE " + message);
        public void Info(string message) => _lines.Enqueue("INFO " + message);
        public void Warn(string message) => _lines.Enqueue("WARN " + message);
        public void Error(string message) => _lines.Enqueue("ERROR " + message);
        public void Error(Exception exception) => _lines.Enqueue("ERROR " + exception);
        public void DebugFormat(string format, params object[] args) => _lines.Enqueue("DEBUG " + string.Format(format, args));
        /// <summary>
        /// The Format variants format first and then reuse the plain methods, so their lines carry
        /// the same prefixes.
        /// </summary>
        public void InfoFormat(string format, params object[] args) => Info(string.Format(format, args));
        public void WarnFormat(string format, params object[] args) => Warn(string.Format(format, args));
        public void ErrorFormat(string format, params object[] args) => Error(string.Format(format, args));
    }
}
