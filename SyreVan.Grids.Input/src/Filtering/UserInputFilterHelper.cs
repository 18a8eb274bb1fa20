/*
 * Wraps a switch source in a chain of filters chosen from the user's settings. Each filter takes
 * the previous result as its input, so the last one added is what callers receive. Every filter
 * and timer goes through AddDisposable, tying its lifetime to this helper. DisableInput separately
 * cancels input events while the input manager is absent, disabled or unfocused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Connectors;
using SyreVan.Grids.Input.Filtering.SwitchFilters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Input.Filtering
{
    public class UserInputFilterHelper : DisposableBase
    {
        public ISwitches AddUserFilters(
            ISwitches switches,
            UserSwitchSettings settings,
            List<SwitchIdentifier> holdToAdvance,
            ITimerFactory timerFactory,
            IAuditoryFeedback auditoryFeedback,
            SwapScanHelper swapScanHelper)
        {
            // Switch identifiers are numbered from one and button indexes from zero, so switch
            // number 2 becomes index 1; null entries are skipped.
            int[] holdSwitchesToIgnore = holdToAdvance == null ? new int[0] : holdToAdvance.Where(s => s != null).Select(s => s.Number - 1).ToArray();

            if (settings.FilterShortPresses && settings.FilterShortPressesTime > TimeSpan.Zero)
            {
                var timers = new List<IDurationTimer>();

                for (int i = 0; i < switches.SwitchCount; i++)
                    timers.Add(AddDisposable(timerFactory.CreateTimer(settings.FilterShortPressesTime)));

                switches = AddDisposable(new ShortPressFilter(switches, timers));
            }


            // A swap scan helper adds this filter even when accept on press is off.
            if (settings.AcceptOnSwitchPress || swapScanHelper != null)
                switches = AddDisposable(new AcceptOnPressFilter(switches, holdSwitchesToIgnore, swapScanHelper));

            if (settings.FilterRepeatPresses)
            {
                switches = AddDisposable(new RepeatPressFilter(switches, settings.FilterRepeatPressesTime, AddDisposable(timerFactory.CreateCountDownTimer())));
            }

            // Skipped with accept on press; hold-to-advance switch indexes get a null timer slot
            // instead of a long hold timer.
            if (settings.LongHold && !settings.AcceptOnSwitchPress)
            {
                var timers = new ITimer[switches.SwitchCount];
                for (int i = 0; i < switches.SwitchCount; i++)
                    timers[i] = holdSwitchesToIgnore.Contains(i) ? null : AddDisposable(timerFactory.CreateTimer(settings.LongHoldTime));

                switches = AddDisposable(new LongHoldFilter(switches, timers, settings.PlaySoundOnLongHold, auditoryFeedback));
            }

            return switches;
        }

        internal static void DisableInput(InputManager inputManager, InputEventArgs e)
        {
            if (inputManager == null || !inputManager.IsEnabled || !inputManager.IsFocused)
            {
                e.SetCancelReason(InputCancelReason.Disabled);
            }
        }
    }
}
