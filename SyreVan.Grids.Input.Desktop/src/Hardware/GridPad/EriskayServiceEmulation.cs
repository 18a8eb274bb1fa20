/*
 * Stands in for the Eriskay device service so the rest of the program can run without the
 * hardware. Feature lookup by interface type returns one of three emulations: LEDs that accept and
 * ignore writes, a configuration kept as JSON in the user's application data folder, and touch
 * buttons driven by the keyboard. Firmware queries report one fixed image, and reboot and update
 * calls complete at once, with the update reporting success. A static helper supplies a fixed
 * layout of five accessible buttons.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.EriskayLib;

using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;

using SyreVan.EriskayLib.MCUmgr;
using SyreVan.EriskayLib.Buttons;
using SyreVan.EriskayLib.LEDs;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Input.Adapters;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Hardware.Keyboard;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Logging;

namespace SyreVan.Grids.Input.Hardware.GridPad
{
    public class EriskayServiceEmulation : IEriskayService
    {
        /// <summary>
        /// Built once per service instance, so the configuration file is read and the keyboard
        /// adapter is created when the service is constructed.
        /// </summary>
        readonly Dictionary<System.Type, IEriskayDeviceFeature> _features = new Dictionary<System.Type, IEriskayDeviceFeature>()
        {
            { typeof(IEriskayLeds), new LEDEmulation() },
            { typeof(IEriskayConfig), ConfigEmulation.Load() },
            { typeof(IEriskayTouchButtons), new TouchButtonEmulation() },
        };

        /// <summary>
        /// Fixed image reported by both firmware queries, marked both pending and confirmed.
        /// </summary>
        private FirmwareImageInfo _currentImage
            = new FirmwareImageInfo(ImageFlags.Pending | ImageFlags.Confirmed, "123");

        public EriskayServiceEmulation()
        {
        }

        /// <inheritdoc />
        public Task<FirmwareImageInfo> GetCurrentFirmwareImageInfo()
        {
            return Task.FromResult(_currentImage);
        }

        /// <inheritdoc />
        public Task<FirmwareUpdateInfo> GetFirmwareUpdateInfo(string firmwarePath)
        {
            // The firmware path is not read; the result pairs the current image with null as its
            // second argument.
            var newInfo = new FirmwareUpdateInfo(_currentImage, null);
            return Task.FromResult(newInfo);
        }

        /// <inheritdoc />
        public Task<T> GetFeature<T>()
            where T : class, IEriskayDeviceFeature
        {
            // An unregistered type leaves feature null, so the task yields null rather than
            // faulting.
            _features.TryGetValue(typeof(T), out var feature);
            return Task.FromResult(feature as T);
        }

        /// <inheritdoc />
        public Task Reboot()
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task<bool> UpdateFirmware(string firmwarePath, Action<FirmwareUpdateProgress> updateProgressCallback = null)
        {
            // Reports success without reading the path or invoking the progress callback.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Five buttons with indexes 1 to 5, each driving the LED of the same number and sized 0.16
        /// by 0.16.
        /// </summary>
        public static List<AccessibleHardwareButtonDefinition> CreateDummyAccessibleButtonsDefintions()
        {
            // Buttons 1, 2 and 5 get the full feature set, with 5 also handling actions; buttons 3
            // and 4 only have a backlight.
            var normalFeatures = AccessibleButtonFeatures.Activation | AccessibleButtonFeatures.Backlight | AccessibleButtonFeatures.UserInteraction;
            var scanningMemberFeatures = AccessibleButtonFeatures.Backlight;
            return
                new List<AccessibleHardwareButtonDefinition>()
                {
                    new AccessibleHardwareButtonDefinition()
                    {
                        Index = 1, 
                        Leds= new List<int>{1},
                        Features= normalFeatures,
                        Bounds = new SyreVan.Common.Rect(0,1,0.16, 0.16)
                    },
                    new AccessibleHardwareButtonDefinition()
                    {
                        Index = 2,
                        Leds= new List<int>{2}, 
                        Features= normalFeatures,
                        Bounds = new SyreVan.Common.Rect(0.21,1,0.16, 0.16)
                    },
                    new AccessibleHardwareButtonDefinition()
                    {
                        Index = 3,
                        Leds= new List<int>{3},
                        Features= scanningMemberFeatures,
                        Bounds = new SyreVan.Common.Rect(0.63,1,0.16, 0.16)
                    },
                    new AccessibleHardwareButtonDefinition()
                    {
                        Index = 4,
                        Leds= new List<int>{4},
                        Features= scanningMemberFeatures,
                        Bounds = new SyreVan.Common.Rect(0.84,1,0.16, 0.16)
                    },
                    new AccessibleHardwareButtonDefinition()
                    {
                        Index = 5,
                        Leds= new List<int>{5},
                        Features= normalFeatures | AccessibleButtonFeatures.ActionHandling,
                        Bounds = new SyreVan.Common.Rect(0.42,1,0.16, 0.16)
                    },
                };
        }
    }

    /// <summary>
    /// Reports five buttons and raises ButtonEvent from key presses picked up through the keyboard
    /// switch adapter.
    /// </summary>
    public class TouchButtonEmulation : IEriskayTouchButtons
    {
        public int ButtonCount => 5;

        public event EventHandler<HidButtonEvent> ButtonEvent;

        public TouchButtonEmulation()
        {
            // F1 to F8
            var keys = InputDeviceExtensions.GetBehaviourOfType<ISwitches>(new KeyboardToSwitchesInputDeviceAdaptor(new KeyboardDevice(null), new KeyboardMappingCollection(System.Linq.Enumerable.Range(112, 8))));
            keys.Down += (s,e)=> RaiseButtonEvent(s, e.ButtonIndex, true);
            keys.Up += (s,e)=> RaiseButtonEvent(s, e.ButtonIndex, false);
        }

        private void RaiseButtonEvent(object sender, int buttonIndex, bool pressed)
        {
            // Switch indexes are shifted up by one, so switch index 0 is reported as button 1.
            ButtonEvent?.Invoke(sender, new HidButtonEvent(0, buttonIndex + 1, pressed));
        }
    }

    /// <summary>
    /// All public properties are written and read as JSON with System.Text.Json, so any property
    /// added here becomes part of the saved file.
    /// </summary>
    public class ConfigEmulation : IEriskayConfig
    {
        /// <summary>
        /// One file per user, placed in a subfolder of the roaming application data folder.
        /// </summary>
        static readonly string _path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Lorladex", "EriskayConfigEmulation.json");

        public bool AreVolumeKeysEnabled
        {
            get
            {
                return _areVolumeKeysEnabled;
            }
            set
            {
                // The value is stored only when it changes; nothing else is triggered.
                if(_areVolumeKeysEnabled == value)
                    return;
                _areVolumeKeysEnabled = value;
            }
        }

        private bool _areVolumeKeysEnabled = false;

        public bool IsBatteryChargingLimitEnabled { get; set; }

        public bool IsFastChargingEnabled { get; set; }

        public TimeSpan HoldToTurnOnTime { get; set; }

        public TimeSpan HoldToTurnOffTime { get; set; }

        /// <summary>
        /// Serialises this whole object over the file; any error is logged and the returned task
        /// still completes normally.
        /// </summary>
        public Task SendSaveConfigToFlashRequest()
        {
            try
            {
                var json = System.Text.Json.JsonSerializer.Serialize(this);
                System.IO.File.WriteAllText(_path, json);
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Info($"Failed to save firmware in emulation to file {_path} with reason:");
                Logger.Instance.Error(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A missing file, a file holding JSON null, or one that fails to read or parse all produce
        /// a configuration with default values.
        /// </summary>
        public static ConfigEmulation Load()
        {
            if(!System.IO.File.Exists(_path))
                return new ConfigEmulation();
            try
            {
                return System.Text.Json.JsonSerializer.Deserialize<ConfigEmulation>(System.IO.File.ReadAllText(_path))?? new ConfigEmulation();
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Info($"Failed to save firmware in emulation to file {_path} with reason:");
                Logger.Instance.Error(ex);
            }
            return new ConfigEmulation();
        }
    }

    /// <summary>
    /// Reports six LEDs and completes every set request at once without doing anything.
    /// </summary>
    public class LEDEmulation : IEriskayLeds
    {
        public int LedCount => 6;

        public Task SetLed(int index, LedColor color, TimeSpan? time = null)
        {
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task SetLeds(int[] indexes, LedColor color, TimeSpan? time = null)
        {
            return Task.CompletedTask;
        }
    }
}
