/*
 * Holds the touch-button feature, the user's button configuration, the built buttons and the
 * firmware config, and passes them to the configuration's factory methods for eye-gaze targets and
 * the touch connector. It also decides whether a firmware config controller is created. When touch
 * access is off, or any volume button is disabled in settings, it switches the firmware volume
 * keys off instead. The disposable it then hands out must be disposed by the caller to end that
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Types;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public class GridPadAccessibleHardware : IGridPadAccessibleHardware
    {
        private readonly IEriskayConfig _config;
        private readonly IEriskayButtons _buttons;
        private readonly AccessibleButtonConfig _settingsConfig;
        private readonly List<GridPadAccessibleButton> _accessibleButtons;

        internal GridPadAccessibleHardware(IEriskayButtons buttons, AccessibleButtonConfig settingsConfig, List<GridPadAccessibleButton> accessibleButtons, IEriskayConfig config)
        {
            _buttons = buttons;
            _settingsConfig = settingsConfig;
            _accessibleButtons = accessibleButtons;
            _config = config;
        }

        public IReadOnlyCollection<ITarget> CreateEyeGazeTargets()
        {
            return _settingsConfig
                .CreateEyeGazeTargets(_accessibleButtons);
        }

        public IConnector CreateGridPadTouchButtonsConnector(ITargetProvider targetProvider, IRestStateService restStateService, IAuditoryFeedback auditoryFeedback,
            InputManager inputManager, Color? highlightColour, ProcessorTargetPopulator targetPopulator)
        {
            // A computer without the touch buttons has nothing to connect.
            if (_buttons == null)
            {
                return null;
            }
            // The switch factory and the identifier lookup over the built buttons are passed as
            // delegates for the connector to call.
            return _settingsConfig.CreateTouchConnector(targetProvider, restStateService, _accessibleButtons, inputManager,
                CreateTouchSwitches, _accessibleButtons.GetByIdentifier, auditoryFeedback, targetPopulator);
        }

        public bool CreateFirmwareConfigController(InputManager inputManager, IRestStateService restStateService, out IDisposable disposable)
        {
            disposable = null;
            // Any missing dependency gives false with a null disposable, and the firmware is left
            // unchanged.
            if (inputManager == null ||
                _config == null ||
                _settingsConfig == null)
            {
                return false;
            }

            // True when any volume button's settings mark it disabled.
            bool hasVolumeOverride = _settingsConfig.AccessibleButtonSettings.OfType<AccessibleButtonSettings>().Where(a => a.IsVolumeButton()).Any(a => a.IsDisabled);
            if (!_settingsConfig.IsTouchAccessEnabled || hasVolumeOverride)
            {
                // The assignment turns the firmware volume keys off, and its value, false, is
                // returned; disposable stays null.
                return (_config.AreVolumeKeysEnabled = false);
            }
            // From here until it is disposed, the controller keeps the volume keys in step with
            // the input and rest state.
            disposable = new GridPadFirmwareConfigController(inputManager, _config, restStateService, _settingsConfig);
            return true;
        }

        /// <summary>
        /// Wraps the raw touch-button feature as switches for the connector.
        /// </summary>
        private ISwitches CreateTouchSwitches(Disposables disposables)
        {
            return new GridPadTouchButtons(_buttons);
        }
    }
}
