/*
 * Keeps the firmware volume-keys flag in step with the app: enabled only while touch access is on,
 * input is enabled and touch is not resting. The flag is re-evaluated once at construction and
 * again on each input-enabled change and rest-state change. The handlers are removed on disposal.
 * A static count shared by every instance tracks live controllers, and when the last one is
 * disposed the volume keys are switched back on.
 */
using System;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public class GridPadFirmwareConfigController : DisposableBase
    {
        private readonly InputManager _inputManager;
        /// <summary>
        /// Shared by all instances, so several grids each holding a controller only restore the
        /// volume keys once the last one is disposed.
        /// </summary>
        private static int _refCount; // This is a safety for multiple grids, static memory
        private static readonly object _refCountLock = new object();
        private readonly IEriskayConfig _eriskayConfig;
        private readonly AccessibleButtonConfig _settingsConfig;
        private readonly IRestStateService _restStateService;

        public GridPadFirmwareConfigController(InputManager inputManager, IEriskayConfig eriskayConfig, IRestStateService restStateService, AccessibleButtonConfig settingsConfig)
        {
            _inputManager = inputManager;
            _eriskayConfig = eriskayConfig;
            _settingsConfig = settingsConfig;
            _restStateService = restStateService;

            AddDisposableEventHandler<EventHandler<ValueEventArgs<bool>>>(h => _inputManager.DisablingTokenSource.IsEnabledChanged += h, h => _inputManager.DisablingTokenSource.IsEnabledChanged -= h,
                (s, e) => UpdateConfig());

            AddDisposableEventHandler<EventHandler<AccessTypeEventArgs>>(h => _restStateService.RestStateChanged += h, h => _restStateService.RestStateChanged -= h,
                (s, e) => UpdateConfig());

            UpdateConfig();

            // safety here, as this is static memory, we should catch this somewhere
            Interlocked.Increment(ref _refCount);
            // Two live controllers give a count of 2; disposing one leaves 1 and changes nothing,
            // and disposing the second reaches 0 and re-enables the keys.
            AddDisposeAction(() =>
            {
                lock (_refCountLock)
                {
                    int newCount = Interlocked.Decrement(ref _refCount);
                    if (newCount <= 0)
                    {
                        _eriskayConfig.AreVolumeKeysEnabled = true;
                    }
                }
            });
        }

        private void UpdateConfig()
        {
            // Only the rest state for touch access matters here.
            bool isRestEnabled = _restStateService.GetRestState(AccessDeviceType.Touch);
            // No pad feedback when disabled buttons
            bool areVolumeKeysEnabled = _settingsConfig.IsTouchAccessEnabled && _inputManager.IsEnabled && !isRestEnabled;
            // Writes only on change, so repeated events with the same state don't send the same
            // value to the firmware again.
            if (areVolumeKeysEnabled != _eriskayConfig.AreVolumeKeysEnabled)
            {
                _eriskayConfig.AreVolumeKeysEnabled = areVolumeKeysEnabled;
            }
        }
    }
}
