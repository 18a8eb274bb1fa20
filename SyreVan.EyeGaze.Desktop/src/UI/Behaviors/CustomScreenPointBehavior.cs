/*
 * Draws a dot inside the attached panel at screen positions reported by a ScreenPointRenderer. The
 * renderer comes from the PointRenderer property, and AttachEvents and DetachEvents keep at most
 * one renderer subscription, held in _renderer; cleanup unsubscribes and removes the dot. Each
 * ScreenPointChanged event is dispatched to the UI thread and turned into a panel-relative offset,
 * which is applied with the event's size and colour to the dot's TranslateTransform. IsShown fades
 * the dot's opacity between 0 and 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SyreVan.Common;
using SyreVan.EyeGaze.UI;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.UI;
using SyreVan.UI.Behaviors;
using SyreVan.UI.Converters;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors;

/// <summary>
/// Displays a cursor on the panel into which this behavior is placed
/// </summary>
public class CustomScreenPointBehavior : ReattachableBehaviorBase<Panel>
{
    /// <summary>
    /// Changing this property resubscribes to the new renderer; a null value leaves the behavior
    /// unsubscribed.
    /// </summary>
    public static readonly DependencyProperty PointRendererProperty = DependencyProperty.Register("PointRenderer",
            typeof(ScreenPointRenderer), typeof(CustomScreenPointBehavior),
            new FrameworkPropertyMetadata(null, OnPointRendererChanged));

    public static readonly DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown",
        typeof(bool), typeof(CustomScreenPointBehavior), new FrameworkPropertyMetadata(true, IsShownChangedCallback));

    private Ellipse _dot;
    /// <summary>
    /// Starts at zero, so a dot created before the first event has zero size until SetDotSize runs.
    /// </summary>
    private int _dotSize;
    private SyreVan.Common.Color _color;
    private ScreenPointRenderer _renderer;

    private Ellipse Dot
    {
        // The dot is created on first access and added to the panel, so any member that reads Dot,
        // including AnimateOpacity, puts an ellipse in the panel; after RemovePoint clears _dot,
        // the next access builds a fresh one.
        get
        {
            if (this._dot != null)
            {
                return this._dot;
            }

            this._dot = new Ellipse
            {
                Width = this._dotSize,
                Height = this._dotSize,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                IsHitTestVisible = false
            };
            // The event handler casts this back to TranslateTransform to position the dot, so it
            // must stay that type.
            this._dot.RenderTransform = new TranslateTransform();
            this.AssociatedObject.Children.Add(this._dot);
            return this._dot;
        }
    }

    private void SetColor(SyreVan.Common.Color color)
    {
        // A freshly recreated dot has no Fill even when the colour is unchanged, so the null check
        // forces the brush to be set again.
        if (this._color != color || this.Dot.Fill == null)
        {
            this._color = color;
            this.Dot.Fill = ColorToBrushConverter.Convert(this._color);
        }
    }

    private void SetDotSize(int dotSize)
    {
        if (this._dotSize != dotSize)
        {
            this.Dot.Width = this.Dot.Height = this._dotSize = dotSize;
        }
    }

    protected override void OnLoaded(object sender, RoutedEventArgs e)
    {
        this.AttachEvents(this.PointRenderer);
    }

    protected override void OnCleanup()
    {
        RemovePoint();
    }

    private void RemovePoint()
    {
        this.DetachEvents();
        // Clearing _dot lets a later access to Dot build a new ellipse instead of reusing the
        // removed one.
        if (this._dot != null)
        {
            this.AssociatedObject.Children.Remove(this._dot);
            this._dot = null;
        }
    }

    private void AttachEvents(ScreenPointRenderer renderer)
    {
        // Unsubscribing first keeps at most one renderer subscribed, even when OnLoaded attaches
        // again after the property change already did.
        this.DetachEvents();
        if (renderer != null)
        {
            this._renderer = renderer;
            renderer.ScreenPointChanged += this.HandleCustomPointChanged;
        }
    }

    private void DetachEvents()
    {
        if (this._renderer != null)
        {
            this._renderer.ScreenPointChanged -= this.HandleCustomPointChanged;
            this._renderer = null;
        }
    }

    private void HandleCustomPointChanged(object sender, ScreenPointEventArgs args)
    {
        // All of the handler's work touches UI elements, so it runs through the dispatcher service
        // on the UI thread at render priority.
        ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
        {
            //be sure this dot is even part of a visual tree
            if (PresentationSource.FromVisual(this.AssociatedObject) == null)
            {
                // Returning here matters because PointToScreen throws when the panel has no
                // PresentationSource.
                return;
            }

            //need a relative point so we can artificially move the point
            //we want it to look like it is in position on a different monitor
            var screenCoordinate = this.AssociatedObject.PointToScreen(new System.Windows.Point());

            // Subtracting the panel's on-screen origin from the reported screen position gives the
            // offset into the panel. In right-to-left flow the panel's x axis runs leftward from
            // that origin, so the difference is mirrored. The result then goes through
            // DpiHelper.AdjustPointInverse before being used as a layout offset.
            var relativePoint = DpiHelper.AdjustPointInverse(new System.Windows.Point(
                this.AssociatedObject.FlowDirection == FlowDirection.LeftToRight ? args.Position.X - screenCoordinate.X : screenCoordinate.X - args.Position.X,
                args.Position.Y - screenCoordinate.Y));

            // A NaN coordinate hides the dot and leaves its last translation in place; size and
            // colour are still updated below.
            this.Dot.Visibility = double.IsNaN(relativePoint.X)
                                     || double.IsNaN(relativePoint.Y)
                        ? Visibility.Hidden
                        : Visibility.Visible;
            this.SetDotSize(args.DotSize);
            this.SetColor(args.Color);

            if (this.Dot.Visibility == Visibility.Visible)
            {
                TranslateTransform trans = this.Dot.RenderTransform as TranslateTransform;
                // Subtracting half the size centres the dot on the point: a 20-pixel dot at
                // relative point (100, 50) gets a translation of (90, 40).
                trans.X = relativePoint.X - this.Dot.Width / 2;
                trans.Y = relativePoint.Y - this.Dot.Height / 2;
            }
        }, priority: InvokePriority.Render);
    }

    public ScreenPointRenderer PointRenderer
    {
        get { return ((ScreenPointRenderer)GetValue(PointRendererProperty)); }
        set { SetValue(PointRendererProperty, value); }
    }

    private static void OnPointRendererChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        if (obj is not CustomScreenPointBehavior self)
        {
            return;
        }

        self.AttachEvents(args.NewValue as ScreenPointRenderer);
    }

    public bool IsShown
    {
        get { return (bool)GetValue(IsShownProperty); }
        set { SetValue(IsShownProperty, value); }
    }

    public static void IsShownChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CustomScreenPointBehavior behavior)
        {
            behavior.AnimateOpacity();
        }
    }

    private void AnimateOpacity()
    {
        double newValue = this.IsShown ? 1 : 0;
        // No animation runs when the dot is already at the target; otherwise the current opacity
        // is passed as the start value.
        if (newValue != this.Dot.Opacity)
        {
            AnimationHelper.Animate(this.Dot, UIElement.OpacityProperty,
                this.Dot.Opacity, newValue, AnimationHelper.DefaultAnimationTime);
        }
    }
}
