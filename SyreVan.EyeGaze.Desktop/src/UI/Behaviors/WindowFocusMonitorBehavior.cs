/*
 * Copies whether the containing window has keyboard focus into a data context that implements
 * IWindowFocusMonitor. It listens to the window's keyboard focus events from load until cleanup.
 */
using System.Windows;
using System.Windows.Input;
using SyreVan.UI.Behaviors;
using SyreVan.EyeGaze.UI;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors
{
    public class WindowFocusMonitorBehavior : ReattachableBehaviorBase<FrameworkElement>
    {
        private Window _parentWindow;

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            _parentWindow = Window.GetWindow(AssociatedObject);
            if (_parentWindow != null)
            {
                // These routed events bubble, so they also fire when focus moves between elements
                // inside the window. Such a move raises Lost and then Got, which leaves the flag
                // true.
                _parentWindow.GotKeyboardFocus += OnParentGotKeyboardFocus;
                _parentWindow.LostKeyboardFocus += OnParentLostKeyboardFocus;
            }
        }

        protected override void OnCleanup()
        {
            if (_parentWindow != null)
            {
                _parentWindow.GotKeyboardFocus -= OnParentGotKeyboardFocus;
                _parentWindow.LostKeyboardFocus -= OnParentLostKeyboardFocus;
            }
        }

        private void OnParentGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The data context is read when the event fires, so a replaced context gets later
            // updates, and contexts of other types are ignored.
            if (AssociatedObject.DataContext is IWindowFocusMonitor windowFocusMonitor)
            {
                windowFocusMonitor.IsWindowFocused = true;
            }
        }

        private void OnParentLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (AssociatedObject.DataContext is IWindowFocusMonitor windowFocusMonitor)
            {
                windowFocusMonitor.IsWindowFocused = false;
            }
        }
    }
}
