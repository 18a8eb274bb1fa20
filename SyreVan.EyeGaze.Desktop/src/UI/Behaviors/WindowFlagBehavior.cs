/*
 * Adds extended window style flags to a window once the window has a native handle. The style read
 * on the first update is cached as the base. Each update writes that base ORed with the current
 * EnabledStyleFlags, so flags removed from the property are cleared on the next update instead of
 * building up.
 */
using System;
using System.Windows;
using SyreVan.UI.Behaviors;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors
{
    public class WindowFlagBehavior : ReattachableBehaviorBase<Window>
    {
        public static readonly DependencyProperty EnabledStyleFlagsProperty = DependencyProperty.Register("EnabledStyleFlags",
            typeof(ExtendedWindowStyles),
            typeof(WindowFlagBehavior),
            new FrameworkPropertyMetadata(OnEnabledStyleChanged));

        /// <summary>
        /// Base extended style, read once; null until the first update that has a valid handle.
        /// </summary>
        private IntPtr? _originalStyle;
        private IntPtr _windowHandle;

        public ExtendedWindowStyles EnabledStyleFlags
        {
            get { return (ExtendedWindowStyles)GetValue(EnabledStyleFlagsProperty); }
            set { SetValue(EnabledStyleFlagsProperty, value); }
        }

        private static void OnEnabledStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as WindowFlagBehavior)?.UpdateWindowStyle();
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            _windowHandle = new System.Windows.Interop.WindowInteropHelper(AssociatedObject).Handle;
            UpdateWindowStyle();
        }

        private void UpdateWindowStyle()
        {
            // Before the window loads there is no handle, so nothing is written; OnLoaded runs the
            // update again once a handle exists.
            if (_windowHandle == IntPtr.Zero)
                return;

            var currentStyle = _originalStyle ?? (_originalStyle = NativeMethods.GetExtendedStyle(_windowHandle, nameof(UpdateWindowStyle))).Value;
            var newStyle = currentStyle;
            // With base S, setting flags A gives S|A, and changing them to B then gives S|B, not
            // S|A|B.
            newStyle |= (int)EnabledStyleFlags;
            NativeMethods.SetExtendedStyle(_windowHandle, newStyle, nameof(UpdateWindowStyle));
        }
    }
}
