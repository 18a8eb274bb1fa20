/*
 * Base for switch filters: it wraps an ISwitches source and presents itself as ISwitches. The
 * constructor subscribes to the source's Down, Up and IsConnectedChanged through
 * AddDisposableEventHandler, which pairs each subscribe with its unsubscribe. Down and Up flow
 * through the overridable OnDown and OnUp, which by default forward with the original sender.
 * Subclasses may instead hold an event and raise it later through RaiseDown or RaiseUp.
 * SwitchCount and IsConnected read and write straight through to the source.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public abstract class SwitchFilterBase : DisposableBase, ISwitches
    {
        private readonly ISwitches _switches;

        public event EventHandler<InputDeviceButtonEventArgs> Down;
        public event EventHandler<InputDeviceButtonEventArgs> Up;

        public event EventHandler IsConnectedChanged;

        public int SwitchCount
        {
            get { return _switches.SwitchCount; }
        }

        protected SwitchFilterBase(ISwitches switches)
        {
            _switches = switches;

            AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                h => _switches.Down += h,
                h => _switches.Down -= h,
                OnDown
                );

            AddDisposableEventHandler<EventHandler<InputDeviceButtonEventArgs>>(
                h => _switches.Up += h,
                h => _switches.Up -= h,
                OnUp
                );

            AddDisposableEventHandler(
                h => _switches.IsConnectedChanged += h,
                h => _switches.IsConnectedChanged -= h,
                OnIsConnectedChanged
                );
        }

        public bool IsConnected
        {
            get { return _switches.IsConnected; }
            // Setting IsConnected writes to the wrapped source, so in a chain of filters the value
            // passes down to the innermost ISwitches.
            set { _switches.IsConnected = value; }
        }

        protected virtual void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            RaiseDown(sender, e);
        }

        protected virtual void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            RaiseUp(sender, e);
        }

        /// <summary>
        /// Raises with whatever sender it is given, and does nothing when no handler is attached.
        /// </summary>
        protected void RaiseDown(object sender, InputDeviceButtonEventArgs e)
        {
            if (Down != null)
            {
                Down(sender, e);
            }
        }

        protected void RaiseUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (Up != null)
            {
                Up(sender, e);
            }
        }

        private void OnIsConnectedChanged(object sender, EventArgs e)
        {
            if (IsConnectedChanged != null)
            {
                IsConnectedChanged(sender, e);
            }
        }
    }
}
