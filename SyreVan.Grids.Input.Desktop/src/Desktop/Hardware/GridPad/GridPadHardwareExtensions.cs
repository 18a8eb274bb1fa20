/*
 * Builds the touch and eye-gaze wiring for the hardware accessible buttons and supplies each
 * button's default command. ToAccessibleButtons combines button definitions with stored per-button
 * settings and drops the ones marked disabled. The resulting buttons feed CreateTouchConnector,
 * which wraps a switch source in input filters, gathers every button's touch commands and joins
 * them with a highlighting processor into one connector. CreateEyeGazeTargets exposes the same
 * buttons as gaze targets when gaze access is on. GetDefaultCommand maps a button's hold feature
 * or index to a built-in command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Common;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Filtering.SwitchFilters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Storage.Utils;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public static class GridPadHardwareExtensions
    {
        public static IConnector CreateTouchConnector(          
            this AccessibleButtonConfig config, 
            ITargetProvider targetProvider,
            IRestStateService restStateService,
            IEnumerable<GridPadAccessibleButton> accessibleButtons,
            InputManager inputManager,
            Func<Disposables, ISwitches> createSwitches,
            Func<SwitchIdentifier, ITarget> getTrigger,
            Grids.Input.AuditoryFeedback.IAuditoryFeedback auditoryFeedback,
            ProcessorTargetPopulator targetPopulator
        )
        {
            // When touch access is off the caller gets null rather than an empty connector, so
            // callers must handle a null result.
            if (!config.IsTouchAccessEnabled)
            {
                return null;
            }

            // The filters and the processor created below are each registered here, and the whole
            // set is passed to the connector as its last argument.
            var disposables = new Disposables();

            var switches = createSwitches(disposables);
            // Each filter takes the previous switches as its source, so the redirect filter wraps
            // the disable filter, which wraps the switches from createSwitches.
            switches = disposables.AddDisposableChild(new DisableInputFilter(switches, inputManager));
            switches = disposables.AddDisposableChild(new RedirectInputFilter(switches, inputManager, false));

            // This one collection holds the touch commands of all buttons. It is used both to
            // build the action dictionary and as the connector's command list.
            var commands = new SwitchCommandsCollection();
            foreach (GridPadAccessibleButton accessibleButton in accessibleButtons)
            {
                commands.Add(accessibleButton.CreateTouchSwitchCommands());
            }

            Color color = Colors.White;
            // Touch highlighting colourises cells in white.
            Highlighter highlighter = new Highlighter(CellHighlightStyles.Colourise, color, AccessDeviceType.Touch,false, targetProvider);
            SimpleInputProcessor inputProcessor = disposables.AddDisposableChild(new SimpleInputProcessor(highlighter));
            // The processor observes touch targets drawn from the same buttons that supplied the
            // commands.
            targetPopulator.AddTargetObserver(inputProcessor, AccessDeviceType.Touch, true, accessibleButtons);

            return new SwitchDeviceToCommandsConnector(
                targetProvider,
                restStateService, 
                switches, 
                new SwitchActionDictionary().PopulateSwitchCommandActions(commands), 
                commands, 
                GridPadHardwareAccessMethod.Instance,
                AccessDeviceType.Touch,
                getTrigger,
                auditoryFeedback,
                inputProcessor,
                disposables);

        }
        public static IReadOnlyCollection<ITarget> CreateEyeGazeTargets(
            this AccessibleButtonConfig config,
            List<GridPadAccessibleButton> buttons)
        {
            // Unlike the touch path, a disabled gaze setting yields an empty collection, not null.
            if (!config.IsEyeGazeAccessEnabled)
            {
                return new ReadOnlyCollection<ITarget>(new List<ITarget>());
            }
            // Only buttons that report themselves activatable by eye gaze are kept; OfType casts
            // each one to ITarget.
            return new ReadOnlyCollection<ITarget>(buttons
                .Where(b => b.IsActivatable(AccessDeviceType.EyeGaze))
                .OfType<ITarget>()
                .ToList());
        }

        public static List<GridPadAccessibleButton> ToAccessibleButtons(
            this List<AccessibleHardwareButtonDefinition> buttonDefinitions,
            AccessibleButtonConfig config,
            Int32Rect primaryMonitorBounds,
            IEriskayLeds leds             
        )
        {
            // Each definition is paired with the settings stored under its index. A definition
            // with no stored settings is kept and built with null settings; only explicitly
            // disabled ones are dropped. For example, definitions 1 to 5 with only button 3 marked
            // disabled give four buttons.
            return buttonDefinitions
                .Select(def => new
                {
                    def,
                    settings = config.AccessibleButtonSettings.GetById(def.Index)
                })
                .Where(group => group.settings == null || !group.settings.IsDisabled)
                .Select(group => new GridPadAccessibleButton(group.def, group.settings, config.IsPlaySoundOnActivateEnabled, leds, primaryMonitorBounds,config.IsButtonBacklightEnabled))
                .ToList();
        }
        /// <summary>
        /// Compares ButtonIndex directly with the identifier's number and returns null when no
        /// button matches.
        /// </summary>
        public static ITarget GetByIdentifier(this List<GridPadAccessibleButton> buttons, SwitchIdentifier identifier)
        {
            return buttons.FirstOrDefault(a => a.ButtonIndex == identifier.Number);                    
        }
        /// <summary>
        /// Two commands count as equal when their string forms match, even if they are separate
        /// instances.
        /// </summary>
        public static bool StringMatch(this Storage.Grid3.Common.Command command, Storage.Grid3.Common.Command otherCommand)
        {
            return command.ToString() == otherCommand.ToString();
        }

        /// <summary>
        /// The collection holds exactly one command. It throws whenever GetDefaultCommand throws.
        /// </summary>
        public static CommandCollection CreateDefaultCommands(this AccessibleHardwareButtonDefinition definition)
        {
            var results = new CommandCollection();
            results.Add(definition.GetDefaultCommand());
            return results;
        }

        public static Storage.Grid3.Common.Command GetDefaultCommand(this AccessibleHardwareButtonDefinition definition)
        {
            // The hold feature takes precedence over the index, so a hold button gets the explorer
            // command whatever its index is.
            if (definition.Features.HasFlag(AccessibleButtonFeatures.Hold))
            {
                return new Storage.Grid3.Common.Command(GridExplorerCommandDefinition.Instance);
            }
            // Indexes 3 and 4 get volume decrement and increment, the same indexes
            // VolumeButtonExtensions treats as volume down and up. Any index outside 1 to 5
            // throws.
            switch (definition.Index)
            {
                case 1:
                    return new Storage.Grid3.Common.Command(RestEyeGazeCommandDefinition.Instance);
                case 2:
                    return new Storage.Grid3.Common.Command(TogglePositioningGuideCommandDefinition.Instance);
                case 3:
                    return new Storage.Grid3.Common.Command(DeviceVolumeCommandDefinition.Instance,
                        p => SetValueOptionCommandDefinition.SetOption(p, SetValueOptions.Decrement));
                case 4:
                    return new Storage.Grid3.Common.Command(DeviceVolumeCommandDefinition.Instance,
                        p => SetValueOptionCommandDefinition.SetOption(p, SetValueOptions.Increment));
                case 5:
                    return new Storage.Grid3.Common.Command(DeviceVolumeCommandDefinition.Instance);
                default:
                    throw new ArgumentOutOfRangeException(
                        $"Unexpected acessible button index {definition.Index} when requesting default command");
            }
        }

        public static Color GetDisplayColorOrDefault(this AccessibleButtonSettings settings)
        {
            // Null settings, or settings without a colour, fall back to the palette's Juniper
            // colour.
            return settings?.DisplayColor ?? EriskayLedColorPalette.Juniper;
        }

        public static bool GetIsDisabledOrDefault(this AccessibleButtonSettings settings)
        {
            // Null settings count as enabled.
            return settings?.IsDisabled ?? false;
        }
    }
}
