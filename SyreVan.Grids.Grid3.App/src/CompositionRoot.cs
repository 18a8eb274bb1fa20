using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Imaging;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.TelemetryOptIn.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Licences;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.EriskayLib;
using SyreVan.Grids.Input.Desktop;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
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
using MailServer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Services;
using SyreVan.PhoneSystems;
using SyreVan.GridPhone;
using SyreVan.GridPhone.Framework;

using SyreVan.Grids.Grid3.Framework.User;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Rendering;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Speech.SpeechEngines.MelmeDex;
using SyreVan.Grids.Grid3.Modules.Windows.Command.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.ComputerControl.Core.Keyboard.Layouts;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Input;

namespace SyreVan.Grids.Grid3.App
{
    /// <summary>
    /// The program's composition root: it creates the real services, registers them in the global
    /// service container and starts the program over its data folder. Both the headless program
    /// and the Windows program start through it.
    /// </summary>
    public sealed class CompositionRoot : IDisposable
    {
        /// <summary>The program's screen: the one screen of the computer's desktop (its stand-in).</summary>
        private static readonly Int32Rect Screen = new Int32Rect(0, 0, 1920, 1080);
        private readonly IDispatcher _dispatcher;
        private EyeGazeDeviceFactory _eyeGazeDeviceFactory;
        private readonly ConnectivityMonitor _connectivityMonitor = new ConnectivityMonitor();
        private TimerFactory _timerFactory;
        private readonly ILicenceSource _licences;
        private readonly CancellationTokenSource _shutdown = new CancellationTokenSource();
        private HeadlessSpeechService _speechService;
        private PowerMonitor _powerMonitor;
        /// <summary>The screen's brightness (0 to 100) while the power-saving timers have it dimmed.</summary>
        private const int DimmedBrightness = 10;
        /// <summary>The brightness the screen had before it dimmed.</summary>
        private int? _undimmedBrightness;

        public CompositionRoot(string dataFolder, ILogger logger, IDispatcher dispatcher)
        {
            DataFolder = dataFolder;
            Logger = logger;
            _dispatcher = dispatcher;
            _licences = new LicenceManager(true);
        }

        public string DataFolder { get; }

        public ILogger Logger { get; }

        public ServiceContainer Services => ServiceContainer.GlobalInstance;

        /// <summary>The program's main window (the Grid Explorer, Grid Viewer and Grid Editor over the current grid set).</summary>
        public GridWindowViewModel MainWindow { get; private set; }

        /// <summary>The headless program's window, which shows the main window (none on Windows, where WPF shows it).</summary>
        public HeadlessGridWindow Window { get; private set; }

        /// <summary>Cancelled when the program is asked to shut down.</summary>
        public CancellationToken ShutdownRequested => _shutdown.Token;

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
            // Telemetry starts opted out, and nothing leaves this machine (TelemetryClient); the user's choice is kept in the computer's settings.
            Services.AddService<IGridTelemetryService>(new GridTelemetryService(new TelemetryClient(), OnTelemetryEnabledChanged, OnTelemetryOptInViewed, null, new GridPhoneTelemetryService()));
            // Scanning, dwell and the other input timers advance on the program's frame tick.
            Services.AddService<ITimerFactory>(_timerFactory = new TimerFactory(_dispatcher, () => new FrameTickService()));
            // The operating-system hooks the command definitions ask for: no screen power control and no program icons here.
            Services.AddService<ISleepStateService>(new SleepStateService());
            Services.AddService<IWindowIconResolver>(new WindowIconResolver());
            // Failures of the online services are logged and handed back; Dropbox downloads are checked by their content hash.
            Services.AddService<IErrorHandling>(new ErrorHandling());
            Services.AddService<IDropboxHasher>(new DropboxHasher());
            // Recordings are taken in as MP3 files with their ID3 tags (other audio needs the OS codecs, not here);
            // an older program's voice names are found among the speech service's voices.
            Services.AddService<ISoundImportService>(new SoundImportService(() => Services.GetService<ISpeechService>().Voices.Select(v => (v.Id, v.LongName))));
            // The input devices the viewer's input layer takes touches, pointer, keys, switches and gaze from.
            Services.AddService<IInputDeviceFactory>(new InputDevices());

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

            // The eye trackers: every brand's camera service, over the computer's power and device changes, reporting on the program's
            // screen (on Windows the primary screen, here the desktop stand-in's).
            _eyeGazeDeviceFactory = new EyeGazeDeviceFactory(new HardwareEvents(), OperatingSystem.IsWindows() ? null : Screen);
            Services.AddService<IEyeGazeDeviceFactory>(_eyeGazeDeviceFactory);
            // The accessible buttons' device (its emulation over F1 to F8 with the app setting AccessibleButtons=Debug),
            // and the Lake switches: on Windows over its Bluetooth (firmware offered from the data folder's Firmware/Lake); none here.
            Services.AddService<IEriskayService>(GridPadAccessibleHardwareFactory.CreateService());
#if WINDOWS
            Services.AddService<ILakeHardwareService>(new LakeHardwareService(new SyreVan.LakeLib.Desktop.Services.LakeServices(
                new SyreVan.LakeLib.Services.FolderFirmwareProvider(Path.Combine(DataFolder, "Firmware", "Lake")), Serilog.Log.Logger)));
#else
            Services.AddService<ILakeHardwareService>(new NoLakeHardwareService());
#endif

            Logger.Info($"Started from data folder '{Path.GetFullPath(DataFolder)}'.");
            StartGrids();
            return true;
        }

        /// <summary>
        /// The grid program: its platform and services, the data store over the data folder, the licences, the first
        /// user, and the user's start-up grid set (or first grid set), opened through its licence check, in the window.
        /// A data folder without a user, or a user without a grid set, is reported and nothing is shown.
        /// </summary>
        private void StartGrids()
        {
            var platformSettings = new PlatformSettings(_dispatcher, _shutdown.Cancel);
            PlatformUtility.OneTimeInitializePlatformSettings(platformSettings);
            Services.AddService<IPlatformSettings>(platformSettings);
            // This computer as Online Grids knows it (the grid set browser's online tab, stored passwords).
            Services.AddService<IPlatformInformationService>(new PlatformInformationService());
            // The account passwords the program keeps are encrypted with this computer's id.
            Services.AddService<SyreVan.Grids.Grid3.Framework.Util.IContentEncrypterFactory>(new SyreVan.Grids.Grid3.Framework.Util.ContentEncrypterFactory());
            // The windows and message boxes, each held open until its view model closes (logged here, where there is no screen).
            var windowManager = new WindowManager();
            Services.AddService<IWindowManager>(windowManager);
            Services.AddService<ITranslatedMessageBoxService>(windowManager);
            // The accessible popups (message boxes answered by the access method, the positioning guide), windows of the window manager.
            Services.AddService<IAccessiblePopupService>(new AccessiblePopupService(windowManager));
            Services.AddService<ITranslationService>(new TranslationService());
            var icons = new HeadlessIcons();
            Services.AddService<IIconLoader>(icons);
            Services.AddService<IGridEditorResourceLoader>(icons);
            Services.AddService<IWindowResourceLoader>(icons);
            // The program's window (explorer, viewer, editor) asks for remote editing; grid thumbnails draw through the renderer's stand-in.
            Services.AddService<IUserManager>(new UserManager());
            Services.AddService<IRemoteEditingService>(new RemoteEditingService(Services.GetServiceOrDefault<IUserManager>()));
            Services.AddService<IGridThumbnailRenderer>(new GridThumbnailRenderer());
            Services.AddService<INotificationService>(new HeadlessNotificationService(Logger));
            // One clipboard for text and the editor's cells.
            var clipboard = new HeadlessClipboard();
            Services.AddService<SyreVan.Text.IClipboardService>(clipboard);
            Services.AddService<IClipboardServiceEx>(clipboard);
            Services.AddService<ISoundPlayerFactory>(new HeadlessSoundPlayerFactory(Logger));
            Services.AddService<INamedThreadFactory>(new NamedThreadFactory());
            Services.AddService<IImageSourceService>(new ImageSourceService());
            Services.AddService<IBindingCollectionViewFactory>(new BindingCollectionViewFactory());
            Services.AddService<ILocalFileStateManager>(new LocalFileStateManager());
            Services.AddService<ICommandDefinitionProvider>(CommandDefinitionProvider.Instance);
            Services.AddService<IPlatformFeatureService>(new PlatformFeatureService());
            var licenceManager = new ProductLicenceManager(_licences);
            Services.AddService<IProductLicenceManager>(licenceManager);
            Services.AddService<ILocaleFactory>(new LocaleFactory(licenceManager));
            Services.AddService<ISpellerFactory>(new SpellerFactory());
            Services.AddService<ILocaleService>(new LocaleService());

            // The computer's desktop and audio endpoint (stand-ins: this computer has neither).
            Services.AddService<IDeviceVolumeMonitor>(new DeviceVolumeMonitor());
            // The keyboard layout that typing into web pages goes through (a stand-in: US English).
            Services.AddService<IKeyboardLayoutManager>(new KeyboardLayoutManager());
            Services.AddService<IComputerControlImplementation>(new ComputerControlImplementation(Screen, PlatformUtility.AppName));
            Services.AddService<ISecondaryDisplayService>(new SecondaryDisplayService());
            Services.AddService<IKnownHardware>(new KnownHardware());
            Services.AddService<IMediaFolderSourceProvider>(new MediaFolderSourceProvider());
            // The computer's session, screen, power, cameras, media player and environment control transmitters (stand-ins:
            // the cameras are the pictures of the data folder's Camera folder, the music library its Music folder).
            Services.AddService<IHardwareAvailabilityService>(new HardwareAvailabilityService());
            Services.AddService<IComputerSessionManager>(new ComputerSessionManager());
            Services.AddService<IBrightness>(new ScreenBrightness());
            Services.AddService<IPowerMonitor>(_powerMonitor = new PowerMonitor(TimeSpan.FromSeconds(30)));
            // The viewer's power-saving timers (the computer's access devices settings) dim the screen and turn it off.
            PowerSavingTimers.TimerStateChanged += OnPowerSavingTimerStateChanged;
            Services.AddService<ICameraService>(new CameraService(Path.Combine(DataFolder, "Camera")));
            Services.AddService<IExifImporter>(new ExifImporter());
            Services.AddService<IMusicPlayer>(() => new MusicPlayer(Path.Combine(DataFolder, "Music")));
            Services.AddService<IVideoPlayer>(() => new VideoPlayer());
            Services.AddService<ITransmitterFactory>(new TransmitterFactory());

            // Speech: the speech library's engines, each voice speaking only under its licence.
            _speechService = new HeadlessSpeechService(new SpeechLibEngine(new SyreVan.SpeechLib.SpeechEngine(_licences)), Services.GetService<IDeviceVolumeMonitor>(),
                Services.GetService<IGridTelemetryService>(), platformSettings,
                () => GridApp.CurrentGridSet != null && GridApp.Locales.TryGetValue(GridApp.CurrentGridSet.Settings.Language, out var locale) ? locale.Settings : null);
            Services.AddService<ISpeechService>(_speechService);
            Services.AddService<IAuditoryFeedback>(new AuditoryFeedback(_speechService));

            GridApp.OneTimeInitializeDataStore(new DataStore(DataFolder, Services.GetService<IContentEncrypter>()));
            Services.AddService<IDataStore>(GridApp.DataStore);
            // The web sites' accessible-app commands, from their bucket (a folder here: SYREVAN_ACCESSIBLE_APPS_FOLDER, by
            // default the data folder's Accessible Apps), kept in the data store's cache.
            var accessibleApps = new AccessibleAppsFolderClient(Environment.GetEnvironmentVariable("SYREVAN_ACCESSIBLE_APPS_FOLDER") ?? Path.Combine(DataFolder, "Accessible Apps"), null);
            Services.AddService<IAccessibleAppsService>(new AccessibleAppsService(new AccessibleAppsResourceCache(accessibleApps, GridApp.DataStore, (path, mode) => new FileSystemArchiveFolder(path, mode))));
            Services.AddService<ISymbolLibraryService>(new ArchiveSymbolLibraryService(GridApp.DataStore.GetArchiveCollection(ArchiveContentType.Symbols), licenceManager.GetLicence));
            // The phone link (SyreVan.GridPhone) to the phone in the user's settings (no Bluetooth radio here: SYREVAN_BLUETOOTH_PHONE names a phone's stand-in);
            // email through the user's mail server (stood in for here); recordings from the microphone (stood in for by the
            // MP3 files of the data folder's Microphone folder); no location service here. Each asks for its own.
            Services.AddService<IGridPhoneServiceFactory>(new GridPhoneServiceFactory());
            var mailServer = new StandInMailServer();
            Services.AddService<IEmailConnectorService>(() => new MailConnector(mailServer));
            Services.AddService<ISoundRecorder>(() => new SoundRecorder(Path.Combine(DataFolder, "Microphone")));
            Services.AddService<ISoundPlayer>(() => Services.GetService<ISoundPlayerFactory>().Create());
            Services.AddService<IGeoLocationService>(new NullLocationService());
            // The voice provider's downloadable voices (its server checks the program's key, which is not in the sources), downloaded
            // into the voice cache its speech engine speaks from (the cache's default folder), and the sound effects library.
            var voiceManager = new VoiceManager(new VoiceCache(), string.Empty, () => GridApp.Locales.Keys);
            Services.AddService<IVoiceManager>(voiceManager);
            Services.AddService<IMaintenanceNotifier>(voiceManager);
            // Command browser previews of live cells and workspaces draw through the renderer's stand-in.
            Services.AddService<ICommandDefinitionThumbnailFactory>(new CommandDefinitionThumbnailRenderer());
            Services.AddService<ISoundLibraryService>(new SoundLibraryService(GridApp.DataStore.GetArchiveCollection(ArchiveContentType.Sounds)));
            GridApp.ApplicationLicence = licenceManager.GetGrid3Licence();
            licenceManager.RefreshPlugInSet().Wait();

            var user = GridApp.Users.FirstOrDefault();
            if (user == null)
            {
                Logger.Error($"The data folder has no user: a user is a folder in '{GridApp.DataStore.GetPath(ArchiveContentType.Users)}'.");
                return;
            }
            // Telemetry as the computer's settings keep it, on before the user logs in so the user's session opens;
            // until the user has answered, the program asks.
            Services.GetService<IGridTelemetryService>().TelemetryEnabled = GridApp.ComputerSettings.TelemetrySettings.IsTelemetryEnabled;
            GridApp.UserChanged += OnUserChanged;
            GridApp.User = user;
            if (!GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed)
            {
                _ = AskTelemetryOptInAsync();
            }

            MainWindow = new GridWindowViewModel();
#if !WINDOWS
            Window = new HeadlessGridWindow(Logger, MainWindow);
#endif
            var gridSet = GridApp.UserGridSets.GetGridSet(user.Settings.StartupGridSet ?? string.Empty) ?? GridApp.UserGridSets.GetGridSets().FirstOrDefault();
            if (gridSet == null)
                Logger.Error($"User '{user.Name}' has no grid set.");
            else
                GridSetItemViewModel.SetCurrentGridSetAsync(gridSet).Wait();
            // The window's view, once loaded, shows the open grid set, else the Grid Explorer.
            if (MainWindow.ActiveViewType == ActiveViewType.None)
                MainWindow.SetActiveViewTypeAsync(GridApp.CurrentGridSet == null ? ActiveViewType.Explorer : ActiveViewType.Viewer).Wait();
        }

        /// <summary>Asks whether the program may collect usage data; the window closes by itself when left unanswered.</summary>
        public async Task AskTelemetryOptInAsync()
        {
            using var window = new SingleTabBrowserWindowViewModel(w => new TelemetryOptInViewModel(w, true));
            await Services.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(window);
        }

        private static void OnTelemetryEnabledChanged(bool enabled)
        {
            GridApp.ComputerSettings.TelemetrySettings.IsTelemetryEnabled = enabled;
            GridApp.SaveComputerSettings(AdditionalComputerSettings.None);
        }

        private static void OnTelemetryOptInViewed()
        {
            GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed = true;
            GridApp.SaveComputerSettings(AdditionalComputerSettings.None);
        }

        // The user's telemetry session lasts while the user is logged in.
        private void OnUserChanged(object sender, ValueChangedEventArgs<UserViewModel> e)
        {
            var telemetry = Services.GetService<IGridTelemetryService>();
            if (e.OldValue != null)
            {
                telemetry.CloseUserSession();
            }
            if (e.NewValue != null)
            {
                Logger.Info($"User '{e.NewValue.Name}'.");
                telemetry.OpenUserSession(e.NewValue.Settings.UserTelemetryId, e.NewValue.Settings.OriginalUserTelemetryId, e.NewValue.Accounts.OnlineGridsSettings.Email);
            }
        }

        /// <summary>
        /// Takes the input as the user's until it ends or the program shuts down: when the computer's switches are keys,
        /// the console's keys, through the keyboard device; otherwise its lines, as touches (see HeadlessGridWindow).
        /// </summary>
        public void Run(TextReader input)
        {
#if !WINDOWS
            if (GridApp.ComputerSettings.AccessDevicesSettings.Switches.AdapterType == SwitchAdapterType.Keyboard)
            {
                if (input == Console.In)
                    KeyboardHook.ReadConsole(ShutdownRequested);
                else
                    KeyboardHook.Read(input, ShutdownRequested);
                return;
            }
#endif
            Window?.Run(input, ShutdownRequested);
            // What the last cell touched says is said before the program ends (ending cancels it).
            _speechService?.WaitUntilSaid(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// The power-saving timers, as their names say: when the dim time passes without input the screen dims (its brightness
        /// kept), when the screen-off time passes the screen turns off where it can be; the next input (the timers' reset) brings the
        /// screen back at the brightness it had.
        /// </summary>
        private void OnPowerSavingTimerStateChanged(object sender, PowerSavingTimerEventArgs e)
        {
            var brightness = Services.GetService<IBrightness>();
            switch (e.State)
            {
                case TimerStateChange.DimScreenTimerExpired:
                    _undimmedBrightness ??= brightness.Brightness;
                    brightness.Brightness = DimmedBrightness;
                    PowerSavingTimers.IsScreenDimmed = true;
                    break;
                case TimerStateChange.ScreenOffTimerExpired when Services.GetService<ISleepStateService>().IsSleepScreenSupported:
                    Services.GetService<IPowerMonitor>().TurnScreenOff();
                    PowerSavingTimers.IsMonitorPossiblyOff = true;
                    break;
                case TimerStateChange.TimersReset when PowerSavingTimers.IsScreenDimmed || PowerSavingTimers.IsMonitorPossiblyOff:
                    brightness.Brightness = _undimmedBrightness ?? brightness.Brightness;
                    _undimmedBrightness = null;
                    PowerSavingTimers.IsScreenDimmed = false;
                    PowerSavingTimers.IsMonitorPossiblyOff = false;
                    break;
            }
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Services.GetService<IUnhandledExceptionHandler>().OnUnhandledException(e.ExceptionObject as Exception).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            if (Window != null)
                Window.Dispose();
            else
                MainWindow?.Dispose();
            if (GridApp.User != null)
            {
                GridApp.SetCurrentGridSetAsync().Wait();
                GridApp.User = null;
            }
            GridApp.UserChanged -= OnUserChanged;
            PowerSavingTimers.TimerStateChanged -= OnPowerSavingTimerStateChanged;
            _speechService?.Dispose();
            _powerMonitor?.Dispose();
            _eyeGazeDeviceFactory?.Dispose();
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            _connectivityMonitor.Dispose();
            _timerFactory?.Dispose();
            (_dispatcher as IDisposable)?.Dispose();
        }
    }
}
