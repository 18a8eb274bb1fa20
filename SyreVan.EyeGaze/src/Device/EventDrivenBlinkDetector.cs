/*
 * Blink detector base that hooks its underlying blink source only while someone is subscribed.
 * Adding the first handler calls AttachEvents, and removing the last calls DetachEvents.
 * Subclasses raise blinks through FireBlinkEvent.
 */
namespace SyreVan.EyeGaze.Device
{
    using System;
    using ComponentModel;
    using Common;

    public abstract class EventDrivenBlinkDetector : IBlinkDetector
    {
        private event EventHandler<ValueEventArgs<Point>> _blinkDetected;
        protected void FireBlinkEvent(ValueEventArgs<Point> args)
        {
            _blinkDetected?.Invoke(this, args);
        }

        public event EventHandler<ValueEventArgs<Point>> BlinkDetected
        {
            add
            {
                _blinkDetected += value;
                UpdateEventHandler();
            }
            remove
            {
                _blinkDetected -= value;
                UpdateEventHandler();
            }
        }
        /// <summary>
        /// Acts only when the subscriber state and the attached state differ. It depends on the
        /// subclass reporting EventHandlerAttached accurately, so that extra subscribers or
        /// removals cause no repeated attach or detach.
        /// </summary>
        private void UpdateEventHandler()
        {
            if (_blinkDetected != null && !EventHandlerAttached)
            {
                AttachEvents();
            }
            else if (_blinkDetected == null && EventHandlerAttached)
            {
                DetachEvents();
            }
        }

        protected abstract void AttachEvents();

        protected abstract void DetachEvents();

        protected abstract bool EventHandlerAttached { get; }
    }
}
