/*
 * Requires each switch to be held for at least its timer's Duration. Every Down is held in that
 * switch's delayed event and is raised once the event completes. If the Up arrives while the Down
 * is still held, the press is measured; when it is too short, both the held Down and the Up are
 * cancelled with SwitchPressTooShort.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Timers;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class ShortPressFilter : SwitchFilterBase
    {
        private readonly DelayedEvent<IDurationTimer, InputDeviceButtonEventArgs>[] _delayedEvents;

        public ShortPressFilter(ISwitches switches, IEnumerable<IDurationTimer> timers)
            : base(switches)
        {
            // Builds one delayed event per timer, in order, so the timer sequence must cover every
            // ButtonIndex the switches report.
            _delayedEvents = timers
                .Select(t => AddDisposable(new DelayedEvent<IDurationTimer, InputDeviceButtonEventArgs>(t))).ToArray();

            foreach (var e in _delayedEvents)
            {
                e.Completed += OnDelayedActionCompleted;
            }
        }

        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            _delayedEvents[e.ButtonIndex].Start(sender, e);
        }

        private void OnDelayedActionCompleted(object sender, InputDeviceButtonEventArgs e)
        {
            RaiseDown(sender, e);
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (_delayedEvents[e.ButtonIndex].Started)
            {
                // Example: with a Duration of 200 ms, a Down at 1.00 s and an Up at 1.15 s give
                // 150 ms, which is under 200 ms, so the press is cancelled. Either way, the held
                // Down is released before the Up is forwarded.
                if (e.Timestamp - _delayedEvents[e.ButtonIndex].Args.Timestamp < _delayedEvents[e.ButtonIndex].Timer.Duration)
                {
                    _delayedEvents[e.ButtonIndex].Args.SetCancelReason(InputCancelReason.SwitchPressTooShort);
                    e.SetCancelReason(InputCancelReason.SwitchPressTooShort);
                }
                _delayedEvents[e.ButtonIndex].RaiseEventNow();
            }

            base.OnUp(sender, e);
        }

        protected override void OnDispose()
        {
            foreach (var e in _delayedEvents)
            {
                e.Completed -= OnDelayedActionCompleted;
            }
            base.OnDispose();
        }
    }
}
