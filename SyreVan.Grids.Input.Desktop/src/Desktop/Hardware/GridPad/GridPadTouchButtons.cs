/*
 * Adapts a hardware button source to the switch interface that connectors consume. The underlying
 * button event is subscribed only while at least one Down or Up handler is attached. Each press or
 * release is re-raised as Down or Up with a zero-based switch index and a timestamp. The device
 * always reports itself as connected.
 */
using System;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Buttons;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public class GridPadTouchButtons : ISwitches
    {
        private readonly IEriskayButtons _buttons;
        private bool _buttonEventsAttached;
        public int SwitchCount { get; }

        /// <summary>
        /// The connection state never changes, so subscribers are discarded.
        /// </summary>
        public event EventHandler IsConnectedChanged
        {
            add { }
            remove { }
        }

        public GridPadTouchButtons(IEriskayButtons buttons)
        {
            _buttons = buttons;
            // The count is read once at construction.
            SwitchCount = _buttons.ButtonCount;
        }
        public bool IsConnected
        {
            get => true;
            set { }
        }

        /// <summary>
        /// Serialises handler changes together with the attach flag, so concurrent subscriptions
        /// cannot attach the hardware handler twice.
        /// </summary>
        private readonly object _updateEventHandlersLock = new object();

        public event EventHandler<InputDeviceButtonEventArgs> Down
        {
            add
            {
                lock (_updateEventHandlersLock)
                {
                    _down += value;
                    UpdateButtonEventHandlers();
                }
            }
            remove
            {
                lock (_updateEventHandlersLock)
                {
                    _down -= value;
                    UpdateButtonEventHandlers();
                }
            }
        }

        private event EventHandler<InputDeviceButtonEventArgs> _down;

        public event EventHandler<InputDeviceButtonEventArgs> Up
        {
            add
            {
                lock (_updateEventHandlersLock)
                {
                    _up += value;
                    UpdateButtonEventHandlers();
                }
            }
            remove
            {
                lock (_updateEventHandlersLock)
                {
                    _up -= value;
                    UpdateButtonEventHandlers();
                }
            }
        }

        private event EventHandler<InputDeviceButtonEventArgs> _up;

        /// <summary>
        /// Runs under the lock after every add or remove. It attaches when the first handler of
        /// either kind arrives and detaches once both lists are empty.
        /// </summary>
        private void UpdateButtonEventHandlers()
        {
            bool hasDownOrUp = _down != null || _up != null;

            if (hasDownOrUp && !_buttonEventsAttached)
            {
                _buttons.ButtonEvent += OnEriskayButtonEvent;
                _buttonEventsAttached = true;
            }
            else if ((!hasDownOrUp) && _buttonEventsAttached)
            {
                _buttons.ButtonEvent -= OnEriskayButtonEvent;
                _buttonEventsAttached = false;                
            }
        }

        private void OnEriskayButtonEvent(object sender, HidButtonEvent e)
        {
            // A press goes to Down and a release goes to Up. The delegate is copied to a local so
            // the null check and the call see the same value.
            var handler = e.IsPressed ? _down : _up;

            if (handler == null)
            {
                return;
            }
            // The hardware index is one-based, so hardware button 1 is raised as switch 0. The
            // timestamp is local time at dispatch.
            handler(this, new InputDeviceButtonEventArgs(e.ButtonIndex - 1, DateTime.Now));
        }

       
    }
}
