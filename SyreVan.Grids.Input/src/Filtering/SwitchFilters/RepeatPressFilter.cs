/*
 * Guards against a switch being pressed again too soon after a release. Each Up moves the timer's
 * EndTime to the release time plus the threshold. A Down arriving before that time is held by the
 * delayed event instead of forwarded. If its own Up comes while it is still held, both the held
 * Down and the Up are cancelled with SwitchRepeatedTooSoon.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Timers;
using System;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class RepeatPressFilter : SwitchFilterBase
    {
        private readonly DelayedEvent<ICountdownTimer, InputDeviceButtonEventArgs> _delayedEvent;
        private readonly TimeSpan _repeatPressThreshold;

        public RepeatPressFilter(ISwitches switches, TimeSpan repeatPressThreshold, ICountdownTimer timer)
            : base(switches)
        {
            _repeatPressThreshold = repeatPressThreshold;
            
            _delayedEvent = AddDisposable(new DelayedEvent<ICountdownTimer, InputDeviceButtonEventArgs>(timer));
            // Starting EndTime at the current time lets the first press through.
            _delayedEvent.Timer.EndTime = DateTime.Now;
            
            AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                h => _delayedEvent.Completed += h,
                h => _delayedEvent.Completed -= h,
                (s, e) => RaiseDown(s, e));
        }

        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            // Example: with a threshold of 300 ms, an Up at 10.0 s sets EndTime to 10.3 s. A Down
            // at 10.2 s is held, while one at 10.4 s passes. Already-cancelled Downs always pass.
            if (e.Timestamp > _delayedEvent.Timer.EndTime || e.Cancel)
            {
                base.OnDown(sender, e);
                return;
            }
            _delayedEvent.Start(sender, e);
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (_delayedEvent.Started)
            {
                _delayedEvent.Args.SetCancelReason(InputCancelReason.SwitchRepeatedTooSoon);
                _delayedEvent.RaiseEventNow();
                e.SetCancelReason(InputCancelReason.SwitchRepeatedTooSoon);
            }
            base.OnUp(sender, e);
            _delayedEvent.Timer.EndTime = e.Timestamp + _repeatPressThreshold;
        }
    }
}
