/*
 * Gives every test fresh hardware events, two camera services, a factory over them and a headless
 * dispatcher. It registers the dispatcher and factory in the global service container, where the
 * code under test finds them. Service reads the factory back from that container. ConnectedCamera
 * creates a device from the settings and polls until it is connected, and Dispose tears down the
 * factory before the dispatcher.
 */
using System;
using System.IO;
using System.Threading;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.App;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.EyeGaze.Tests
{
    /// <summary>
    /// A factory over two stand-in trackers, registered as the program's eye gaze service: a Tobii-type one with
    /// this program's monitor and a SeeTech-type one with the manufacturer's monitor window.
    /// </summary>
    public abstract class EyeGazeTestBase : IDisposable
    {
        protected readonly StandInHardwareEvents Events = new StandInHardwareEvents();
        protected readonly StandInCameraService Tobii;
        protected readonly StandInCameraService SeeTech;
        protected readonly StandInEyeGazeDeviceFactory Factory;
        protected readonly HeadlessDispatcher Dispatcher = new HeadlessDispatcher();
        protected readonly Settings Settings;

        protected EyeGazeTestBase()
        {
            // The check frequency is static and a test may shorten it, so each test starts again
            // from 10 seconds; the assembly runs tests one at a time.
            StandInEyeTracker.ConnectionCheckFrequency = TimeSpan.FromSeconds(10);
            Tobii = new StandInCameraService(Events, EyeGazeCameraType.Tobii);
            SeeTech = new StandInCameraService(Events, EyeGazeCameraType.SeeTech, manufacturerMonitor: true);
            Factory = new StandInEyeGazeDeviceFactory(Events, Tobii, SeeTech);
            ServiceContainer.GlobalInstance.AddService<IDispatcher>(Dispatcher);
            ServiceContainer.GlobalInstance.AddService<IEyeGazeDeviceFactory>(Factory);
            // Each test stores calibrations in its own new temporary folder.
            Settings = new Settings { CalibrationsFolder = Directory.CreateTempSubdirectory().FullName };
        }

        protected IEyeGazeDeviceFactory Service => ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>();

        protected IEyeGazeCamera ConnectedCamera()
        {
            var camera = Service.CreateEyeGazeDevice(Settings);
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Connected);
            return camera;
        }

        /// <summary>
        /// Polls every 10 ms and throws TimeoutException once the deadline, ten seconds by default,
        /// has passed.
        /// </summary>
        protected static void WaitUntil(Func<bool> condition, double seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The condition did not come true in time");
                }
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            Factory.Dispose();
            Dispatcher.Dispose();
        }
    }
}
