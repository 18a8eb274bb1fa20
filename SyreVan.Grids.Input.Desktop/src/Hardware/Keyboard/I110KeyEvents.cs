/*
 * Supplies key down and key up events on a machine whose switch ports arrive as WMI events rather
 * than keystrokes. Adding or removing a subscriber to KeyDown or KeyUp recomputes what must be
 * attached: the matching global keyboard hook handler and, while either event has subscribers, one
 * WMI watcher per switch event. WMI switch presses and releases become synthetic key events with
 * codes 129 and 130. Real hook events pass through a filter that drops those two codes and, for
 * 200 ms after a switch release, the left or right arrow key.
 */
using System;
using System.Collections.Generic;
using System.Management;
using SyreVan.Grids.Input.WindowsHooks;

namespace SyreVan.Grids.Input.Hardware.Keyboard
{
    public static class I110KeyEvents
    {
        /// <summary>
        /// Filled by AttachWmiEventHandlers and emptied by DetachWmiEventHandler.
        /// </summary>
        private static readonly List<ManagementEventWatcher> _wmiWatchers = new List<ManagementEventWatcher>();

        private static readonly TimeSpan _ignoreTime = TimeSpan.FromMilliseconds(200);
        private static bool _keyDownEventAttached;
        private static bool _keyUpEventAttached;
        private static bool _wmiEventsAttached;
        /// <summary>
        /// Deadlines set by switch releases; a left or right arrow from the hook before its
        /// deadline is dropped.
        /// </summary>
        private static DateTime _ignoreVKRight;
        private static DateTime _ignoreVKLeft;

        /// <summary>
        /// Keys are WMI event class names; switch 1 maps to code 129 and arms the left arrow
        /// deadline on release, switch 2 maps to 130 and arms the right arrow deadline.
        /// </summary>
        private static readonly Dictionary<string, Action<object>> _switchEventMapping = new Dictionary<string, Action<object>>()
        {
            { "HitEvent_SW1_Press", sender => OnSwitchEvent(sender!, _keyDown, 129) },
            { "HitEvent_SW1_Release", sender => OnSwitchEvent(sender!, _keyUp, 129, ref _ignoreVKLeft) },

            { "HitEvent_SW2_Press", sender => OnSwitchEvent(sender!, _keyDown, 130) },
            { "HitEvent_SW2_Release", sender => OnSwitchEvent(sender!, _keyUp, 130, ref _ignoreVKRight) },
        };

        /// <summary>
        /// Codes 37 and 39 are the left and right arrow virtual keys; after a switch 1 release at
        /// time t, a left arrow at t plus 100 ms is dropped but one at t plus 250 ms passes.
        /// </summary>
        private static bool IsFilteredKey(int key)
        {
            if (key == 129 || key == 130)
                return true;

            var now = DateTime.UtcNow;
            return (key == 37 && now < _ignoreVKLeft)
                || (key == 39 && now < _ignoreVKRight);
        }

        private static void OnSwitchEvent(object sender, KeyboardHookEventHandler handler, byte key, ref DateTime ignoreKeyTimeStamp)
        {
            // The deadline is set before the key up is raised, so an arrow event arriving during
            // the handler is already suppressed.
            ignoreKeyTimeStamp = DateTime.UtcNow.Add(_ignoreTime);
            OnSwitchEvent(sender, handler, key);
        }

        private static void OnSwitchEvent(object sender, KeyboardHookEventHandler handler, byte key)
        {
            handler?.Invoke(sender, new KeyboardHookEventArgs(key, 0, 0));
        }

        private static event KeyboardHookEventHandler _keyDown;
        /// <summary>
        /// Each add or remove recomputes attachment, so the hook and watchers exist only while
        /// someone listens.
        /// </summary>
        public static event KeyboardHookEventHandler KeyDown
        {
            add
            {
                _keyDown += value;
                UpdateEventHandlers();
            }
            remove
            {
                _keyDown -= value;
                UpdateEventHandlers();
            }
        }
        private static event KeyboardHookEventHandler _keyUp;
        public static event KeyboardHookEventHandler KeyUp
        {
            add
            {
                _keyUp += value;
                UpdateEventHandlers();
            }
            remove
            {
                _keyUp -= value;
                UpdateEventHandlers();
            }
        }

        private static void UpdateEventHandlers()
        {
            UpdateEventHandler(_keyDown != null, () => KeyboardHook.KeyDown += OnFilteredKeyDown, () => KeyboardHook.KeyDown -= OnFilteredKeyDown, ref _keyDownEventAttached);
            UpdateEventHandler(_keyUp != null, () => KeyboardHook.KeyUp += OnFilteredKeyUp, () => KeyboardHook.KeyUp -= OnFilteredKeyUp, ref _keyUpEventAttached);
            // WMI watchers feed both events, so they stay attached while either event has a
            // subscriber.
            UpdateEventHandler(_keyDown != null || _keyUp != null, AttachWmiEventHandlers, DetachWmiEventHandler, ref _wmiEventsAttached);
        }

        /// <summary>
        /// Attaches or detaches only on a change of state, so repeated calls never double-subscribe
        /// or double-detach.
        /// </summary>
        private static void UpdateEventHandler(bool shouldHandlerBeAttached, Action attachHandler, Action detachHandler, ref bool handlerAttached)
        {
            if (shouldHandlerBeAttached)
            {
                if(!handlerAttached)
                {
                    attachHandler();
                    handlerAttached = true;
                }
            }
            else if(handlerAttached)
            {
                detachHandler();
                handlerAttached = false;
            }
        }

        private static void AttachWmiEventHandlers()
        {
            try
            {
                // Errors are logged, not thrown, so the attached flag is still set and any
                // watchers started before the failure stay in the list until detach.
                var scope = new ManagementScope(@"\\localhost\root\WMI");
                scope.Connect();
                foreach (var switchEventMap in _switchEventMapping)
                {
                    var eventSelectQuery = new EventQuery("Select * From " + switchEventMap.Key);
                    var watcher = new ManagementEventWatcher(scope, eventSelectQuery);
                    // The watcher itself is passed on as the sender of the synthetic key event.
                    watcher.EventArrived += (s, e) => switchEventMap.Value(s);
                    watcher.Start();
                    _wmiWatchers.Add(watcher);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to create switch management event watchers {ex}");
            }
        }

        private static void DetachWmiEventHandler()
        {
            foreach (var watcher in _wmiWatchers)
            {
                try
                {
                    watcher.Stop();
                }
                catch (System.InvalidCastException)
                {
                    // Occasionally receive exception:
                    // System.InvalidCastException: Unable to cast object of type 'System.__ComObject' to interface type 'IMoniker'.
                    // at System.Runtime.InteropServices.Marshal.GetIDispatchForObject(Object o)
                    // at System.Management.ManagementEventWatcher.Stop()
                }
                // Dispose is attempted even when Stop threw, and the list is cleared afterwards in
                // every case.
                try
                {
                    watcher.Dispose();
                }
                catch (System.InvalidCastException)
                {
                }
            }
            _wmiWatchers.Clear();
        }

        /// <summary>
        /// Forwards hook events to this class's own subscribers unless the filter drops them.
        /// </summary>
        private static void OnFilteredKeyDown(object sender, KeyboardHookEventArgs e)
        {
            if (!IsFilteredKey(e.VirtualKeyCode))
            {
                _keyDown?.Invoke(sender, e);
            }
        }

        private static void OnFilteredKeyUp(object sender, KeyboardHookEventArgs e)
        {
            if (!IsFilteredKey(e.VirtualKeyCode))
            {
                _keyUp?.Invoke(sender, e);
            }
        }
    }
}
