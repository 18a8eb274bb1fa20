/*
 * Fades the attached element in or out when IsVisible changes, using the AnimationTime and
 * EasingFunction properties. Loading applies the current IsVisible state at once without
 * animating, and later changes animate opacity and then settle Visibility. Changes that arrive
 * while no element is attached are ignored.
 */
using SyreVan.UI;
using SyreVan.UI.Behaviors;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors;

/// <summary>
/// Behavior that allows specifical animation and timings for fading in and out elements
/// </summary>
public class FadeAnimationBehavior : ReattachableBehaviorBase<FrameworkElement>
{
    public static readonly DependencyProperty EasingFunctionProperty = DependencyProperty.Register("EasingFunction",
        typeof(IEasingFunction), typeof(FadeAnimationBehavior), new PropertyMetadata(AnimationHelper.PowerEasy));

    /// <summary>
    /// Defaults to false, so an element is hidden on load unless this is set or bound to true.
    /// </summary>
    public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool),
        typeof(FadeAnimationBehavior), new FrameworkPropertyMetadata(false, HandleIsVisibleChanged));

    public static readonly DependencyProperty AnimationTimeProperty = DependencyProperty.Register("AnimationTime",
        typeof(TimeSpan), typeof(FadeAnimationBehavior), new PropertyMetadata(AnimationHelper.DefaultAnimationTime));

    public IEasingFunction EasingFunction
    {
        get { return (IEasingFunction)this.GetValue(FadeAnimationBehavior.EasingFunctionProperty); }
        set { this.SetValue(FadeAnimationBehavior.EasingFunctionProperty, value); }
    }

    public bool IsVisible
    {
        get { return (bool)this.GetValue(FadeAnimationBehavior.IsVisibleProperty); }
        set { this.SetValue(FadeAnimationBehavior.IsVisibleProperty, value); }
    }

    public TimeSpan AnimationTime
    {
        get { return (TimeSpan)this.GetValue(FadeAnimationBehavior.AnimationTimeProperty); }
        set { this.SetValue(FadeAnimationBehavior.AnimationTimeProperty, value); }
    }

    private static void HandleIsVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        if (obj is FadeAnimationBehavior behavior)
        {
            behavior.FadeAnimation((bool)args.NewValue);
        }
    }

    private void FadeAnimation(bool fadeIn)
    {
        if (this.AssociatedObject != null)
        {
            // The element has to be visible for a fade-in to show, and a fade-out also needs it
            // visible while it fades.
            this.AssociatedObject.Visibility = Visibility.Visible;
            AnimationHelper.Animate(this.AssociatedObject, UIElement.OpacityProperty,
                fadeIn ? 0 : 1, fadeIn ? 1 : 0, this.AnimationTime, () =>
                {
                    // The callback passed to Animate sets the final visibility; after a fade-out,
                    // Hidden keeps the element's layout space but stops it from rendering.
                    this.AssociatedObject.Visibility = fadeIn ? Visibility.Visible : Visibility.Hidden;
                }, this.EasingFunction);
        }
    }

    protected override void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Both values are set directly so the starting state matches IsVisible with no animation.
        this.AssociatedObject.Visibility = IsVisible ? Visibility.Visible : Visibility.Hidden;
        this.AssociatedObject.Opacity = IsVisible ? 1 : 0;
    }
}
