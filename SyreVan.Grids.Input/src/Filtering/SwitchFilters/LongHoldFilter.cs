/*
 * Holds back each switch's Down until that switch's timer completes, so a Down reaches listeners
 * either when the hold time passes or, earlier, when the switch is released. IsLongHold records
 * which one happened first. The timers array is indexed by ButtonIndex, and a null entry lets that
 * switch pass through untouched. A sound can play when a long hold completes.
 */
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Timers;
using System.Linq;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class LongHoldFilter : SwitchFilterBase
    {
        private readonly DelayedEvent<ITimer, InputDeviceButtonEventArgs>[] _delayedEvents;
        private readonly bool _playSoundOnLongHold;
        private readonly IAuditoryFeedback _auditoryFeedback;

        public LongHoldFilter(ISwitches switches, 
            ITimer[] timers, 
            bool playSoundOnLongHold, 
            IAuditoryFeedback auditoryFeedback)
            : base(switches)
        {
            // Null timers map to null slots, which keeps array positions aligned with ButtonIndex.
            // A ButtonIndex past the end throws IndexOutOfRangeException.
            _delayedEvents = timers
                .Select(t => t != null ? AddDisposable(new DelayedEvent<ITimer, InputDeviceButtonEventArgs>(t)) : null)
                .ToArray();

            foreach (var e in _delayedEvents)
            {
                if (e == null) continue;
                e.Completed += OnLongHold;
            }
            
            _playSoundOnLongHold = playSoundOnLongHold;
            _auditoryFeedback = auditoryFeedback;
        }

        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            if (_delayedEvents[e.ButtonIndex] == null)
            {
                base.OnDown(sender, e);
                return;
            }
            // Assumed long until OnUp proves otherwise.
            e.IsLongHold = true;
            _delayedEvents[e.ButtonIndex].Start(sender, e);
        }

        private void OnLongHold(object sender, InputDeviceButtonEventArgs e)
        {
            if (e.IsLongHold && _playSoundOnLongHold && _auditoryFeedback != null)
            {
                _auditoryFeedback.PlayFeedback(AuditoryFeedbackType.LongHold, null);
            }

            RaiseDown(sender, e);
        }
        
        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (_delayedEvents[e.ButtonIndex] != null)
            {
                if (_delayedEvents[e.ButtonIndex].Started)
                {
                    // The switch was released before the timer finished. IsLongHold is cleared on
                    // the held args before they are raised, so OnLongHold, if it is reached, skips
                    // the sound, and listeners see a short press.
                    _delayedEvents[e.ButtonIndex].Args.IsLongHold = false;
                    _delayedEvents[e.ButtonIndex].RaiseEventNow();
                }
                else
                {
                    // The timer already completed, so the release is tagged as ending a long hold.
                    e.IsLongHold = true;
                }
            }

            base.OnUp(sender, e);
        }

        protected override void OnDispose()
        {
            foreach (var e in _delayedEvents)
            {
                if (e == null) continue;
                e.Completed -= OnLongHold;
            }
            base.OnDispose();
        }
    }
}
