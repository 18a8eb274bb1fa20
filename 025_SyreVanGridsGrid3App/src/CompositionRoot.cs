using System;
using System.IO;
using SyreVan.EriskayLib;
using SyreVan.Grids.Input.Desktop;
using SyreVan.Grids.Input.Desktop.Hardware.GridPad;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Input.Timers;
using SyreVan.CrashReporting;
using SyreVan.FluentUI.CrashReporting;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.IO;
using SyreVan.EyeGaze;
using SyreVan.EyeGaze.Desktop;
using SyreVan.Logging;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App
{
    /// <summary>
    /// The program's composition root: it creates the real services, registers them in the global
    /// service container and starts the program over its data folder. Both the headless program
    /// and the Windows program start through it.
    /// </summary>
    public sealed class CompositionRoot : IDisposable
    {
        private readonly IDispatcher _dispatcher;
        private EyeGazeDeviceFactory _eyeGazeDeviceFactory;
        private readonly ConnectivityMonitor _connectivityMonitor = new ConnectivityMonitor();
        private TimerFactory _timerFactory;

        public CompositionRoot(string dataFolder, ILogger logger, IDispatcher dispatcher)
        {
            DataFolder = dataFolder;
            Logger = logger;
            _dispatcher = dispatcher;
        }

        public string DataFolder { get; }

        public ILogger Logger { get; }

        public ServiceContainer Services => ServiceContainer.GlobalInstance;

        /// <summary>
        /// Registers the services and starts the program. A missing or empty data folder is reported
        /// and the program does not start.
        /// </summary>
        public bool Start()
        {
            Services.AddService<ILogger>(Logger);
            Services.AddService<IDispatcher>(_dispatcher);
            Services.AddService<IServiceProvider>(Services);
            Services.AddService<IConnectivityMonitor>(_connectivityMonitor);
            // Grid sets and libraries open through the content encrypter; it holds no key here, so protected content stays closed.
            Services.AddService<IContentEncrypter>(new ContentEncrypter());
            // Telemetry starts opted out, and nothing leaves this machine (TelemetryClient).
            Services.AddService<IGridTelemetryService>(new GridTelemetryService(new TelemetryClient(), null, null, null, new GridPhoneTelemetryService()));
            // Scanning, dwell and the other input timers advance on the program's frame tick.
            Services.AddService<ITimerFactory>(_timerFactory = new TimerFactory(_dispatcher, () => new FrameTickService()));
            // The operating-system hooks the command definitions ask for: no screen power control and no program icons here.
            Services.AddService<ISleepStateService>(new SleepStateService());
            Services.AddService<IWindowIconResolver>(new WindowIconResolver());
            // Failures of the online services are logged and handed back; Dropbox downloads are checked by their content hash.
            Services.AddService<IErrorHandling>(new ErrorHandling());
            Services.AddService<IDropboxHasher>(new DropboxHasher());
            // Recordings are taken in as MP3 files with their ID3 tags (other audio needs the OS codecs, not here).
            Services.AddService<ISoundImportService>(new SoundImportService());

            if (string.IsNullOrWhiteSpace(DataFolder))
            {
                Logger.Error("No data folder given: start the program with the path of its data folder.");
                return false;
            }
            if (!Directory.Exists(DataFolder))
            {
                Logger.Error($"The data folder '{DataFolder}' does not exist.");
                return false;
            }

            // The crash hook: unhandled exceptions go to the crash-report server's stand-in, which
            // writes them into the data folder's CrashReports.
            Services.AddService<ICrashReportingService>(new CrashReportingService(Path.Combine(DataFolder, "CrashReports")));
            Services.AddService<IUnhandledExceptionHandler>(new UnhandledExceptionHandler(typeof(CompositionRoot).Assembly.GetName().Name, Services.GetService<ICrashReportingService>()));
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // The eye trackers: every brand's camera service, over the computer's power and device changes.
            _eyeGazeDeviceFactory = new EyeGazeDeviceFactory(new HardwareEvents());
            Services.AddService<IEyeGazeDeviceFactory>(_eyeGazeDeviceFactory);
            // The accessible buttons' device (its emulation over F1 to F8 with the app setting AccessibleButtons=Debug),
            // and the Lake switches, which this computer has none of.
            Services.AddService<IEriskayService>(GridPadAccessibleHardwareFactory.CreateService());
            Services.AddService<ILakeHardwareService>(new NoLakeHardwareService());

            Logger.Info($"Started from data folder '{Path.GetFullPath(DataFolder)}'.");
            return true;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Services.GetService<IUnhandledExceptionHandler>().OnUnhandledException(e.ExceptionObject as Exception).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            _eyeGazeDeviceFactory?.Dispose();
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            _connectivityMonitor.Dispose();
            _timerFactory?.Dispose();
            (_dispatcher as IDisposable)?.Dispose();
        }
    }
}
