/*
 * Builds the screen activation strategy for the chosen selection method and wires it to the shared
 * activator, the highlighted-target callback and a minimum-time-between-selections timer. Every
 * timer it creates is registered with AddDisposable, so the timers live until the factory itself
 * is disposed. Dwell and hold strategies also get reversible countdown timers and a progress
 * displayer built from the access method's countdown style and colour.
 */
using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public class ActivationStrategyFactory : DisposableBase
    {
        public IScreenActivationStrategy GetActivationStrategy(InputManager inputManager, IActivator activator, Func<ITarget> highlightedTargetCallback,
            ITimerFactory timerFactory, ScreenAccessMethodBase accessMethod, TemporarySettings temporarySettings, TemporarySetting dwellSetting,
            ScreenSelectionMethod selectionMethod, bool isFastTypingEnabled)
        {
            // This timer is created before the switch, so ScreenSelectionMethod.None still
            // registers one for disposal even though it returns null.
            var minimumTimeBetweenSelectionsTimer = AddDisposable(timerFactory.CreateTimer(accessMethod.MinimumTimeBetweenSelections));

            switch (selectionMethod)
            {
                case ScreenSelectionMethod.Click:
                case ScreenSelectionMethod.Finger:
                case ScreenSelectionMethod.LeftMouseClick:
                case ScreenSelectionMethod.RightMouseClick:
                    // Click, finger and both mouse buttons share one release-based strategy; only
                    // the touch flag taken from the device type differs.
                    return new OnReleaseActivationStrategy(activator, highlightedTargetCallback, minimumTimeBetweenSelectionsTimer,
                        accessMethod.DeviceType == AccessDeviceType.Touch);

                case ScreenSelectionMethod.AutomaticTapping:
                    return new OnTouchActivationStrategy(activator, highlightedTargetCallback, minimumTimeBetweenSelectionsTimer, 
                        accessMethod.DeviceType == AccessDeviceType.Touch);

                case ScreenSelectionMethod.Dwell:

                    // A boolean fast-typing temporary setting, when present, overrides
                    // isFastTypingEnabled. With no such setting, FirstOrDefault yields null and
                    // the ?? falls back to the parameter.
                    bool fastTyping = temporarySettings.OfType<TemporarySetting<bool>>().FirstOrDefault(t => t.Setting == TemporarySetting.FastTyping)?.Value ?? isFastTypingEnabled;
                    // With fast typing, a timer is made per target so its dwell time can be
                    // scaled; otherwise every target gets a plain full-timeout timer. Each call of
                    // timerFunc creates and registers a new timer.
                    Func<ITarget, IReversibleTimer> timerFunc = fastTyping ? t => CreateFastTypingTimer(timerFactory, t, accessMethod) : new Func<ITarget, IReversibleTimer>(t => CreateTimer(timerFactory, accessMethod));
                    return new DwellActivationStrategy(inputManager, activator, highlightedTargetCallback,
                        timerFunc, accessMethod, temporarySettings, dwellSetting, new ProgressDisplayer(accessMethod.CountdownStyle, accessMethod.CountdownColour),
                        minimumTimeBetweenSelectionsTimer, accessMethod.AcceptProgress, fastTyping);

                case ScreenSelectionMethod.HoldToSelect:
                    return new HoldActivationStrategy(inputManager, activator, highlightedTargetCallback, CreateTimer(timerFactory, accessMethod), accessMethod,
                        temporarySettings, dwellSetting, new ProgressDisplayer(accessMethod.CountdownStyle, accessMethod.CountdownColour), minimumTimeBetweenSelectionsTimer);
                case ScreenSelectionMethod.None:
                    return null;
                default:
                    throw new ArgumentException("Invalid selection method: " + accessMethod.SelectionMethod);
            }
        }

        private IReversibleTimer CreateTimer(ITimerFactory timerFactory, IScreenAccessMethod accessMethod)
        {
            return AddDisposable(timerFactory.CreateReversibleTimer(accessMethod.Timeout, 1f));
        }

        /// <summary>
        /// Fast-typing targets pass DwellTimeChangeFraction as the second argument to
        /// CreateReversibleTimer, and other targets pass 1, as CreateTimer does.
        /// </summary>
        private IReversibleTimer CreateFastTypingTimer(ITimerFactory timerFactory, ITarget target, IScreenAccessMethod accessMethod)
        {
            return AddDisposable(timerFactory.CreateReversibleTimer(accessMethod.Timeout, target.IsFastTypingTarget ? 
                FastTypingDwellCommandDefinition.DwellTimeChangeFraction : 1));
        }
    }
}
