/*
 * Turns global keyboard events into two input behaviours: a keyboard behaviour fed with mapped key
 * presses and an axes behaviour fed with a direction built from the four arrow keys. The static
 * KeyDown and KeyUp events route subscriptions to I110KeyEvents on one product and to the global
 * keyboard hook otherwise; the constructor subscribes through them. Each event is checked against
 * the mapping, repeats and the disabling token, recorded in a key-state table, and its behaviour
 * call is queued on a serial task chain, so behaviours receive events in arrival order off the
 * hook thread.
 */
using SyreVan.Grids.Input.Adapters;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.WindowsHooks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Grids.Storage.Common;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Input.Hardware.Keyboard
{
    public class KeyboardDevice : DisposableBase, IInputDevice
    {
        private readonly Axes _axes;
        private readonly Behaviours.Keyboard _keyboard;
        /// <summary>
        /// Arrow keys are seeded false so RefreshAxes can index them; other keys are added on their
        /// first event.
        /// </summary>
        private readonly Dictionary<int,bool> _keyStates;
        private readonly object _dispatchLock = new object();
        private Task _dispatchTail = Task.CompletedTask;
        private readonly DisablingTokenSource _disablingInputSystemTokenSource;
        private readonly int _left;
        private readonly int _right;
        private readonly int _up;
        private readonly int _down;

        private bool IsMapping(int virtualKeyCode)
        {
            // With no mapping set, every key is ignored.
            return _keyboard.Mapping?.Contains(virtualKeyCode) ?? false;
        }

        private bool IsArrowKey(int virtualKeyCode)
        {
            return virtualKeyCode == _down 
                || virtualKeyCode == _up
                || virtualKeyCode == _left 
                || virtualKeyCode == _right;
        }

        /// <summary>
        /// Each action is chained after the previous one under the lock, so actions run one at a
        /// time in arrival order on the thread pool, and a throwing action does not stop later
        /// ones.
        /// </summary>
        private void Dispatch(Action action)
        {
            lock (_dispatchLock)
            {
                _dispatchTail = _dispatchTail.ContinueWith(_ => action(), TaskScheduler.Default);
            }
        }

        private void OnKeyDown(object sender, KeyboardHookEventArgs e)
        {
            // DateTime.Now is read when the queued action runs, not when the hook event arrives.
            OnKeyEvent(e, () => _keyboard.OnKeyDown(e.VirtualKeyCode, DateTime.Now), true);
        }

        private void OnKeyUp(object sender, KeyboardHookEventArgs e)
        {
            OnKeyEvent(e, () => _keyboard.OnKeyUp(e.VirtualKeyCode, DateTime.Now), false);
        }

        public KeyboardDevice(DisablingTokenSource disablingTokenSource)
        {
            _disablingInputSystemTokenSource = disablingTokenSource;
            _keyboard = new Behaviours.Keyboard();
            _keyStates = new Dictionary<int, bool>();
            _left = KeyInterop.VirtualKeyFromKey(Key.Left);
            _right = KeyInterop.VirtualKeyFromKey(Key.Right);
            _up = KeyInterop.VirtualKeyFromKey(Key.Up);
            _down = KeyInterop.VirtualKeyFromKey(Key.Down);
            _keyStates[_left] = false;
            _keyStates[_right] = false;
            _keyStates[_up] = false;
            _keyStates[_down] = false;
            _axes = new Axes();
            if(IsI110)
            {
                Logger.Instance.Info("I1-10 detected, using wmi events for switch ports");
            }
            // Subscribes through the static events below, so the product check decides the event
            // source.
            AddDisposableEventHandler<KeyboardHookEventHandler>(h => KeyDown += h, h => KeyDown -= h, OnKeyDown);
            AddDisposableEventHandler<KeyboardHookEventHandler>(h => KeyUp += h, h => KeyUp -= h, OnKeyUp);
        }

        public IEnumerable<IInputBehaviour> Behaviours
        {
            get
            {
                yield return _keyboard;
                yield return _axes;
            }
        }

        private void OnKeyEvent(KeyboardHookEventArgs e, Action action, bool isDown)
        {
            if (!IsMapping(e.VirtualKeyCode))
                return;

            // sometimes we get repeated key down events
            var repeatedKeyDown = (isDown && (((e.Flags & KeyboardHookEventArgs.RepeatFlag) >> 5) == 1)); // bit 5 - repeated key down
            if (repeatedKeyDown)
                return;

            // Cancel is set from focus before the disabled check, so mapped keys are still
            // swallowed while input is disabled.
            e.Cancel = InputManager.Current.IsFocused;

            if (_disablingInputSystemTokenSource is not null && !_disablingInputSystemTokenSource.IsEnabled)
                return;
            
            // A second repeat guard from the state table: a down for a key already down is
            // dropped, while up events always pass.
            if(isDown && _keyStates.ContainsKey(e.VirtualKeyCode) && _keyStates[e.VirtualKeyCode])
            {
                // ignore repeated events
                return;
            }

            _keyStates[e.VirtualKeyCode] = isDown;
            Dispatch(action);

            // The axis update is queued after the key action, so the axes behaviour sees it
            // second.
            if(IsArrowKey(e.VirtualKeyCode))
            {
                RefreshAxes();
            }
        }

        private void RefreshAxes()
        {
            // Opposing keys cancel; left alone gives x of -1, right alone 1, both 0; up gives y of
            // -1 and down 1.
            var x = (_keyStates[_left] ? _keyStates[_right] ? 0 : -1 : _keyStates[_right] ? 1 : 0);
            var y = (_keyStates[_up] ? _keyStates[_down] ? 0 : -1 : _keyStates[_down] ? 1 : 0);
            Dispatch(() => _axes.OnPositionChanged(x, y, DateTime.Now));
        }

        private static bool IsI110
        {
            get
            {
                // Read on every access; the add and remove accessors rely on it returning the same
                // answer so a handler is removed from the source it was added to.
                return Configuration.WmiWrapper.ComputerSystemProductName == "TDG10";
            }
        }

        public static event KeyboardHookEventHandler KeyDown
        {
            add
            {
                if(IsI110)
                {
                    I110KeyEvents.KeyDown += value;
                }
                else
                {
                    KeyboardHook.KeyDown += value;
                }                
            }
            remove
            {
                if(IsI110)
                {
                    I110KeyEvents.KeyDown -= value;
                }
                else
                {
                    KeyboardHook.KeyDown -= value;
                }                
            }
        }
        public static event KeyboardHookEventHandler KeyUp
        {
            add
            {
                if(IsI110)
                {
                    I110KeyEvents.KeyUp += value;
                }
                else
                {
                    KeyboardHook.KeyUp += value;
                }                
            }
            remove
            {
                if(IsI110)
                {
                    I110KeyEvents.KeyUp -= value;
                }
                else
                {
                    KeyboardHook.KeyUp -= value;
                }                
            }
        }
    }
}
