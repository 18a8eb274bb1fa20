/*
 * Represents one hardware accessible button as a target for the grid input system, and drives the
 * button's LEDs from its highlight state. Highlight and RemoveHighlight store a colour per
 * priority in _highlighted. Every such change, and every progress update, calls UpdateLeds, which
 * lights the button's LEDs with the entry PriorityValue selects, or with the backlight colour when
 * nothing is stored. The button's commands come from its settings or from the definition's
 * defaults. Whether it can be activated depends on the access type and the definition's feature
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EriskayLib;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.LEDs;
using SyreVan.EyeGaze.UI;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Input.Utils;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.Utils;
using SyreVan.Translation;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public class GridPadAccessibleButton : ITarget, IScreenBounds, IFixedHighlightable, IAudioFeedbackOverride, IIndicator, ITargetProgress
    {
        private const int FlashHighlightTimeMs = 300;
        private const float IndicatorBrightness = 0.5f;
        /// <summary>
        /// LED indexes this button drives; when null, UpdateLeds returns without touching the
        /// hardware.
        /// </summary>
        private readonly IEnumerable<int> _ledIndexes;
        /// <summary>
        /// May be null, in which case UpdateLeds skips every SetLed call.
        /// </summary>
        private readonly IEriskayLeds _leds;
        private readonly LedColor _backlightColor;
        private readonly Rect _screenBounds;
        private readonly ProlongedCommandObserver _prolongedCommandObserver;
        private readonly AccessibleHardwareButtonDefinition _buttonDefinition;
        private readonly IEnumerable<Command> _commands;
        /// <summary>
        /// Highlight colours keyed by priority. Setting a priority again replaces its colour, and
        /// removing it lets UpdateLeds show whichever entry PriorityValue then returns.
        /// </summary>
        private readonly ConcurrentSortedDictionary<Color?> _highlighted = new ConcurrentSortedDictionary<Color?>();
        /// <summary>
        /// Last value written through ITargetProgress; it only changes the LEDs while the
        /// Controller priority is the one shown.
        /// </summary>
        private double _progress;

        public Color HighlightColor { get; }
        public bool PlaySoundWhenCellSelected { get; }
        public int ButtonIndex => _buttonDefinition.Index;

        // Note that the following constructor is invoked via reflection
        public GridPadAccessibleButton(AccessibleHardwareButtonDefinition buttonDefinition, AccessibleButtonSettings settings, bool isAudioFeedbackEnabled, IEriskayLeds leds, Int32Rect monitorBounds, bool isBacklightEnabled)
        {
            _buttonDefinition = buttonDefinition;
            // Bounds are converted against the monitor once here; the ScreenBounds setter discards
            // writes, so this value is fixed for the object's life.
            _screenBounds = _buttonDefinition.Bounds.ToScreenBounds(monitorBounds);
            _prolongedCommandObserver = new ProlongedCommandObserver(this);
            _ledIndexes = _buttonDefinition.Leds;
            _leds = leds;
            bool buttonChangesColour = buttonDefinition.Features.HasFlag(AccessibleButtonFeatures.ButtonHasLEDs);
            // The colour shown with no highlight depends on both the backlight setting and whether
            // the definition has the ButtonHasLEDs feature.
            _backlightColor = EriskayLedColorPalette.GetBacklightColor(isBacklightEnabled, buttonChangesColour).ToLedColor();
            // When settings are null, the definition supplies default commands.
            _commands = settings?.Commands ?? buttonDefinition.CreateDefaultCommands();
            HighlightColor = settings.GetDisplayColorOrDefault();
            PlaySoundWhenCellSelected = isAudioFeedbackEnabled;
            // Settings text wins; otherwise the text is derived from the commands by
            // GetFallbackAudioDescription.
            AudioDescription = new AudioDescription(null, settings?.AudioDescription ??
                                                          GetFallbackAudioDescription(_commands));
        }

        /// <summary>
        /// Builds the switch mapping for touch input, numbered by the button index.
        /// </summary>
        public SwitchCommands CreateTouchSwitchCommands()
        {
            IEnumerable<Command> commands;
            // A button without the ButtonPresses feature gets a single placeholder command instead
            // of its configured ones.
            if (!_buttonDefinition.Features.HasFlag(AccessibleButtonFeatures.ButtonPresses))
            {
                commands = new[]
                {
                    new Command(FirmwareControlledPlaceholderCommand.Instance),
                };
            }
            else
            {
                commands = _commands;
            }

            return new SwitchCommands
            {
                Number = _buttonDefinition.Index,
                Commands = new CommandCollection(commands)
            };
        }

        public override string ToString() => VoiceLabel;

        #region ITarget
        public AudioDescription AudioDescription { get; }
        public AudioDescription RowAudioDescription => null;
        public AudioDescription ColumnAudioDescription => null;
        /// <summary>
        /// The translated format text gets the button index inserted, so button 2 reads "Accessible
        /// button 2" before translation; ToString returns the same text.
        /// </summary>
        public string VoiceLabel => string.Format("Accessible button {0}".T(), ButtonIndex);
        public int ScanBlock => 0;
        /// <summary>
        /// Accessible buttons have no grid position, so reading this throws.
        /// </summary>
        public GridCoordinates GridCoordinates => throw new NotSupportedException();
        public int ZIndex => 0;
        public bool IsVisible => true;
        public bool IsWorkspace => false;

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public bool IsFastTypingTarget => false;
        public bool UnhighlightDuringScan => true;
        public AudioDescription ScanBlockAudioDescription => null;
        public event EventHandler HighlightDotColorChanged { add { } remove { } }
        #endregion

        #region IScreenBounds

        public Rect ScreenBounds
        {
            get => _screenBounds;
            // The setter is empty; bounds come only from the constructor.
            set { }
        }

        #endregion

        #region IIndicator

        /// <summary>
        /// The highlight colour at half brightness. GetIndicatorColour returns it whatever the lock
        /// or rest flags are.
        /// </summary>
        public Color ProlongedActivationColor => HighlightColor.AdjustBrightness(IndicatorBrightness);

        #endregion

        #region IActionable

        /// <summary>
        /// Returns the same command list for every access method, and the callback is not invoked.
        /// </summary>
        public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod)
        {
            return _commands;
        }
        #endregion

        #region ITargetExecutingProlongedCommand

        bool ITarget.IsExecutingProlongedCommand
        {
            // Prolonged-command state and its change event are kept by the observer, which was
            // created with this button as its target.
            get => _prolongedCommandObserver.IsExecutingProlongedCommand;
            set => _prolongedCommandObserver.IsExecutingProlongedCommand = value;
        }

        event EventHandler ITarget.ExecutingProlongedCommandChanged
        {
            add => _prolongedCommandObserver.ExecutingProlongedCommandChanged += value;
            remove => _prolongedCommandObserver.ExecutingProlongedCommandChanged -= value;
        }

        #endregion

        #region IHighlightable

        void IHighlightable.FlashCellBackground(CellHighlightStyles highlightStyle, Color color)
        {
            try
            {
                // Runs the async flash on the thread pool and blocks the caller until it ends,
                // about 300 ms. Exceptions are logged and not rethrown.
                Task.Run(() => FlashCellBackground(color)).Wait();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to flash accessible button - {ex}");
            }
        }

        private async Task FlashCellBackground(Color color)
        {
            try
            {
                // Uses the flash priority, so the flash shows or hides according to how
                // PriorityValue ranks it against the other stored highlights.
                Highlight(CellHighlightStyles.Solid, AccessDeviceHighlightPriority.HighlightFlashPriority, color, false, false);
                await Task.Delay(FlashHighlightTimeMs);
            }
            finally
            {
                // Runs in finally, so the flash entry is removed even if the delay throws, and the
                // LEDs revert to the remaining highlight or the backlight.
                RemoveHighlight(AccessDeviceHighlightPriority.HighlightFlashPriority);
            }
        }
        #endregion

        #region IIndicator

        Color IIndicator.GetIndicatorColour(bool isLocked, bool isRestIndicator)
        {
            return ProlongedActivationColor;
        }
        #endregion

        #region ISwitch

        /// <summary>
        /// Only the priority and colour are used; the style, canUpdateZ and multiple arguments have
        /// no effect here.
        /// </summary>
        public void Highlight(CellHighlightStyles highlightStyle, int priority, Color color, bool canUpdateZ, bool multiple)
        {
            _highlighted.SetValue(priority, color);
            UpdateLeds();
        }

        /// <summary>
        /// Removes the entry for this priority and refreshes the LEDs.
        /// </summary>
        public void RemoveHighlight(int priority, bool colorsOnly = false)
        {
            _highlighted.Remove(priority);
            UpdateLeds();
        }

        public bool IsActivatable(AccessDeviceType accessType)
        {
            // A button with no commands is never activatable, whatever the access type.
            if (!_commands.Any())
            {
                return false;
            }

            // Touch requires the ButtonPresses feature and Controller requires the Rest feature;
            // every other access type returns false.
            switch (accessType)
            {
                case AccessDeviceType.Touch:
                    return _buttonDefinition.Features.HasFlag(AccessibleButtonFeatures.ButtonPresses);
                case AccessDeviceType.Controller:
                    return _buttonDefinition.Features.HasFlag(AccessibleButtonFeatures.Rest);
            }

            return false;
        }

        public bool IsHighlighted(int priority) => _highlighted.Contains(priority);

        /// <summary>
        /// The body is empty, so the call changes nothing.
        /// </summary>
        public void SetUnHighlight(int priority, bool value)
        {
        }

        public bool IsRestCell(AccessDeviceType accessType)
        {
            // True when any command is a rest command that lists this access type.
            return _commands.Select(c => c.CommandDefinition).OfType<RestCommandDefinition>().Any(cd => cd.AccessDeviceTypes.Any(t => t == accessType));
        }
        #endregion

        private void UpdateLeds()
        {
            if (_ledIndexes == null)
            {
                return;
            }

            // Gets the selected colour together with the priority it was stored under.
            Color? color = _highlighted.PriorityValue(out int priority);

            // Dimming by progress applies only when the shown colour came from the Controller
            // priority.
            bool progressBased = color != null && priority == AccessDeviceHighlightPriority.ToPriority(AccessDeviceType.Controller);
            if (progressBased)
            {
                color = color.Value.AdjustBrightness(ProgressToBrightness(_progress));
            }

            foreach (int ledIndex in _ledIndexes)
            {
                // With no highlight the backlight colour is written. Zero fade makes each progress
                // step appear at once.
                _leds?.SetLed(ledIndex, color == null
                        ? _backlightColor
                        : color.Value.ToLedColor(),
                    TimeSpan.Zero); //Zero fade time for initial brightness ramp effect (see ProgressToBrightness)
            }
        }

        double ITargetProgress.Progress
        {
            get => _progress;
            // Each progress write refreshes the LEDs immediately.
            set
            {
                _progress = value;
                UpdateLeds();
            }
        }

        /// <summary>
        /// This implements a ramp-up brightness as the holder continues to press the accessible button.
        /// </summary>
        /// <param name="progress">The progress value between 0 and 1</param>
        /// <returns>The percentage brightness to apply (60% through to 99%)</returns>
        private static float ProgressToBrightness(double progress)
        {
            // Progress of 0 or outside 0..1 leaves the colour at full brightness.
            if (progress == 0  || progress < 0 || 1 < progress)
            {
                return 1; //Do NOT calculate
            }

            // Brightness falls as progress grows, from full towards 0.6. At 0.5: 0.6 + (1 - 0.25)
            // * 0.4 = 0.9. At 1: 0.6 + 0 * 0.4 = 0.6. At 0.1: 0.6 + 0.99 * 0.4 = 0.996.
            return 0.6f + ((1 - (float)Math.Pow(progress, 2)) * (1 - 0.6f));
        }
        private static string GetFallbackAudioDescription(IEnumerable<Command> commands)
        {
            // Takes the first non-null audio description from the commands, in order.
            string description = commands.Select(c => c.CommandDefinition.GetAudioDescription(c.Parameters)).FirstOrDefault(d => d != null);
            // An empty first description also falls back. The first command's display name is then
            // used, or an empty string when there are no commands.
            if (string.IsNullOrEmpty(description))
            {
                description = commands.Select(c => c.CommandDefinition.DisplayName).FirstOrDefault() ?? string.Empty;
            }

            return description;
        }
    }
}
