/*
 * Holds a fixed switch count and a connection flag, and turns press and release calls into Down
 * and Up events. It tracks which indexes are down so that releases are reported only for switches
 * that were pressed.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Hardware;


namespace SyreVan.Grids.Input.Hardware.Behaviours
{
    /// <summary>
    /// Provides access to a series of switches
    /// </summary>
    public class Switches : ISwitches
    {
        private readonly Dictionary<int, bool> _switchState;
        private readonly int _switchCount;
        private bool _isConnected;

        public event EventHandler<InputDeviceButtonEventArgs> Down;
        public event EventHandler<InputDeviceButtonEventArgs> Up;
        public event EventHandler IsConnectedChanged;

        #region Public Properties

        public int SwitchCount
        {
            get { return _switchCount; }
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                // Equal values return early, so IsConnectedChanged fires only on a real change.
                if (_isConnected == value) return;
                _isConnected = value;
                IsConnectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        public Switches(int switchCount, bool isConnected = true)
        {
            _switchCount = switchCount;
            _isConnected = isConnected;
            _switchState = new Dictionary<int, bool>();
        }

        public void OnDown(int index, DateTime timestamp)
        {
            // Down is raised on every call, even when the switch is already marked down.
            _switchState[index] = true;
            Down?.Invoke(this, new InputDeviceButtonEventArgs(index, timestamp));
        }

        public void OnUp(int index, DateTime timestamp)
        {
            bool isDown;
            _switchState.TryGetValue(index, out isDown);
            // An index that was never pressed, or was already released, reads false here, so a
            // stray or repeated Up is dropped.
            if (!isDown) return;
            _switchState[index] = false;
            Up?.Invoke(this, new InputDeviceButtonEventArgs(index, timestamp));
        }
    }
}
