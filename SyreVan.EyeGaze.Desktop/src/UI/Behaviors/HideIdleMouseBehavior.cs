/*
 * Hides the mouse cursor for the whole application once the pointer has not moved over the
 * attached element for IdleTime, and shows it again on movement. Movement sets MouseShown to true
 * and restarts a DispatcherTimer; the timer's tick sets it to false, and each MouseShown change
 * updates Mouse.OverrideCursor. Cleanup stops the timer and shows the cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SyreVan.UI.Behaviors;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors;

public class HideIdleMouseBehavior : ReattachableBehaviorBase<FrameworkElement>
{
    public static readonly DependencyProperty IdleTimeProperty = DependencyProperty.Register("IdleTime",
        typeof(TimeSpan), typeof(HideIdleMouseBehavior), new PropertyMetadata(TimeSpan.FromMilliseconds(500)));

    /// <summary>
    /// Inherits lets descendants read the value; the false default means the cursor starts hidden.
    /// </summary>
    public static readonly DependencyProperty MouseShownProperty = DependencyProperty.Register("MouseShown",
        typeof(bool), typeof(HideIdleMouseBehavior), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.Inherits, MouseShownChanged));

    private DispatcherTimer _timer;
    private Point _lastPoint;

    protected override void OnLoaded(object sender, RoutedEventArgs e)
    {
        this.AssociatedObject.MouseMove += HandleMouseMove;
        this._timer = new DispatcherTimer();
        this._timer.Interval = this.IdleTime;
        this._timer.Tick += this.HandleTick;
        // MouseShown may already be false, in which case no change callback fires, so UpdateMouse
        // is called directly to hide the cursor.
        this.MouseShown = false;
        this.UpdateMouse();
    }

    protected override void OnCleanup()
    {
        this.AssociatedObject.MouseMove -= HandleMouseMove;
        this._timer.Tick -= this.HandleTick;
        this._timer.Stop();
        this.MouseShown = true;
    }

    private void HandleMouseMove(object sender, MouseEventArgs args)
    {
        Point position = args.GetPosition(this.AssociatedObject);
        // MouseMove can fire without the pointer moving; ignoring an unchanged position keeps such
        // events from showing the cursor.
        if (this._lastPoint == position)
        {
            return;
        }

        this._lastPoint = position;
        this.MouseShown = true;

        // Re-reading IdleTime applies any change made since load; starting again means the cursor
        // hides IdleTime after the last real movement, 500 ms by default.
        this._timer.Interval = this.IdleTime;
        this._timer.Start();
    }

    private void HandleTick(object sender, EventArgs e)
    {
        this.MouseShown = false;
        this._timer.Stop();
    }

    public TimeSpan IdleTime
    {
        get { return (TimeSpan)this.GetValue(IdleTimeProperty); }
        set { this.SetValue(IdleTimeProperty, value); }
    }

    public bool MouseShown
    {
        get { return (bool)this.GetValue(MouseShownProperty); }
        set { this.SetValue(MouseShownProperty, value); }
    }
    public static void MouseShownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is HideIdleMouseBehavior behavior)
        {
            behavior.UpdateMouse();
        }
    }

    private void UpdateMouse()
    {
        if (this.MouseShown)
        {
            // A null override lets each element's own cursor show again.
            Mouse.OverrideCursor = null;
        }
        else
        {
            Mouse.OverrideCursor = Cursors.None;
        }
    }
}
