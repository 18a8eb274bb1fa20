/*
 * Hooks a window's message loop once the window loads, so subclasses can handle native messages by
 * overriding WndProc. A static list shared by every subclass records hooked windows in the order
 * they were hooked. Only the most recently hooked window forwards messages to WindowsMessageSink,
 * so the sink gets a message from one window instead of from each hooked window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using SyreVan.UI;
using SyreVan.UI.Behaviors;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors
{
    public abstract class WindowMessageHookBehaviorBase : ReattachableBehaviorBase<Window>
    {
        /// <summary>
        /// Static and shared by all subclasses. When the most recently hooked window is cleaned up,
        /// the one hooked before it takes over forwarding.
        /// </summary>
        private static List<Window> _associatedObjects = new List<Window>();

        protected HwndSource _hwndSource;

        protected virtual void OnHookAdded() { }
        protected virtual void OnHookRemoved() { }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            var hWnd = new WindowInteropHelper(AssociatedObject).Handle;
            _hwndSource = HwndSource.FromHwnd(hWnd);
            _hwndSource.AddHook(WndProcInternal);
            _associatedObjects.Add(AssociatedObject);
            OnHookAdded();
        }

        protected override void OnCleanup()
        {
            // Does nothing if the window was never hooked or is already cleaned up, so repeated
            // cleanup has no effect.
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(WndProcInternal);
                _associatedObjects.Remove(AssociatedObject);
                OnHookRemoved();
                _hwndSource = null;
            }
        }

        private IntPtr WndProcInternal(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (AssociatedObject == _associatedObjects.LastOrDefault())
                WindowsMessageSink.RaiseSystemEvent(hWnd, msg, wParam, lParam, ref handled);
            // The subclass's WndProc is called for every message, whether or not this window
            // forwarded it to the sink.
            return WndProc(hWnd, msg, wParam, lParam, ref handled);
        }

        protected virtual IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}
