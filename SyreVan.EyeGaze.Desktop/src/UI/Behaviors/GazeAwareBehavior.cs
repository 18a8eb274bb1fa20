/*
 * Registers the attached window with GazeAwareApplication while IsEnabled is true, and adjusts the
 * window whenever GazeAwareApplication reports a focus change. The window handle is captured on
 * load; a zero handle means not yet loaded or already cleaned up, and both the registration update
 * and the focus handler check it. On the first focus change, the window's Topmost value and
 * extended style are captured, and later adjustments are always made against those originals.
 */
using SyreVan.EyeGaze.Util;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.UI.Behaviors;
using System;
using System.Windows;
using System.Windows.Interop;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors;

public class GazeAwareBehavior : ReattachableBehaviorBase<Window>
{
    /// <summary>
    /// The only extended-style flag this behavior turns off.
    /// </summary>
    private const ExtendedWindowStyles FlagsToRemove = ExtendedWindowStyles.WS_EX_NOACTIVATE;

    public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled",
       typeof(bool), typeof(GazeAwareBehavior),
       new FrameworkPropertyMetadata(defaultValue: true, OnIsEnabledChanged));

    private IntPtr _gazeAwareWindowHandle;
    /// <summary>
    /// Null until the first focus change, then the window's state from before any adjustment.
    /// </summary>
    private bool? _wasTopMost;
    private IntPtr? _windowStyle;

    protected override void OnLoaded(object sender, RoutedEventArgs e)
    {
        _gazeAwareWindowHandle = new WindowInteropHelper(AssociatedObject).Handle;
        GazeAwareApplication.FocusChanged += OnGazeAwareApplicationFocusChanged;

        // Closing the window runs the same cleanup as detaching.
        AssociatedObject.Closed += (s, args) =>
        {
            OnCleanup();
        };
        UpdateGazeAwareRegistration();
    }

    protected override void OnCleanup()
    {
        GazeAwareApplication.UnregisterWindowAsGazeAware(_gazeAwareWindowHandle);
        GazeAwareApplication.FocusChanged -= OnGazeAwareApplicationFocusChanged;
        _gazeAwareWindowHandle = IntPtr.Zero;
    }

    private void UpdateGazeAwareRegistration()
    {
        // Before load or after cleanup there is no window to register.
        if (_gazeAwareWindowHandle == IntPtr.Zero)
        {
            return;
        }

        if (IsEnabled)
        {
            GazeAwareApplication.RegisterWindowAsGazeAware(_gazeAwareWindowHandle);
            return;
        }
        GazeAwareApplication.UnregisterWindowAsGazeAware(_gazeAwareWindowHandle);
    }

    private void OnGazeAwareApplicationFocusChanged(object sender, EventArgs e)
    {
        // The work reads and changes window properties, so it is queued on the UI thread at render
        // priority; the handle is checked again inside because cleanup may run before the queued
        // work does.
        ServiceContainer.GlobalInstance
            .GetService<IDispatcher>()
            .QueueOnUIThread(() =>
            {

                try
                {
                    if (_gazeAwareWindowHandle == IntPtr.Zero)
                    {
                        return;
                    }

                    var focused = GazeAwareApplication.IsFocused();
                    // The ??= style assignment reads Topmost and the style only on the first call;
                    // later calls reuse the cached originals.
                    bool wasTopMost = _wasTopMost ?? (_wasTopMost = AssociatedObject.Topmost).Value;
                    IntPtr windowStyle = _windowStyle ?? (_windowStyle = NativeMethods.GetExtendedStyle(_gazeAwareWindowHandle)).Value;

                    // Only windows whose original style had the no-activate flag are touched:
                    // while focused, the original style is restored; otherwise the flag is cleared
                    // so the window can be activated.
                    if ((windowStyle & (nint)FlagsToRemove) != 0)
                        NativeMethods.SetExtendedStyle(_gazeAwareWindowHandle, focused ? windowStyle : windowStyle & ~(nint)FlagsToRemove);

                    // A window that started topmost stays topmost only while GazeAwareApplication
                    // reports focus; other windows are left alone.
                    if (wasTopMost)
                        AssociatedObject.Topmost = focused;
                }
                catch (Exception ex)
                {
                    // Failures are logged here and do not escape the queued work.
                    Logger.Instance.Error($"Failed to handle OnGazeAwareApplicationFocusChanged - {ex}");
                }
            }, priority: InvokePriority.Render);
    }

    public bool IsEnabled
    {
        get { return (bool)GetValue(IsEnabledProperty); }
        set { SetValue(IsEnabledProperty, value); }
    }

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as GazeAwareBehavior)?.UpdateGazeAwareRegistration();
    }
}
