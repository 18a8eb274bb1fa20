/*
 * Animates the swap whenever its content is replaced after layout. The presenter is snapshotted
 * into a bitmap shown in the paint area, then the new content slides in from an edge chosen by
 * Transition over Duration, using one shared ease-out curve. With Fade on, which is the default,
 * the snapshot is hidden at once and the new content fades in from opacity 0. Otherwise the
 * snapshot slides out the opposite way and a timer hides it after Duration. OnApplyTemplate has to
 * run first, because it finds the parts and creates the timer; until it does, content changes skip
 * animation.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using SyreVan.ComponentModel;

namespace SyreVan.FluentUI.Controls;

[TemplatePart(Name = "PART_PaintArea", Type = typeof(Shape))]
[TemplatePart(Name = "PART_MainContent", Type = typeof(ContentPresenter))]
public class TransitioningContentControl : ContentControl
{
    #region constructors
    static TransitioningContentControl()
    {
        // override base style
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TransitioningContentControl), new FrameworkPropertyMetadata(typeof(TransitioningContentControl)));
        // The control itself takes no keyboard focus by default; its content still can.
        FocusableProperty.OverrideMetadata(typeof(TransitioningContentControl), new FrameworkPropertyMetadata(false));

        // A power-4 ease-out starts fast and settles slowly; freezing it lets every instance share
        // the one static object.
        _easingFunction = new PowerEase { EasingMode = EasingMode.EaseOut, Power = 4 };
        _easingFunction.Freeze();
    }

    public TransitioningContentControl()
    {
        _fadeAnimation = new DoubleAnimation { From = 0, To = 1 };
    }
    #endregion constructors



    #region methods
    public override void OnApplyTemplate()
    {
        // The as casts give null when a part is missing or of another type, and a null part turns
        // animation off in OnContentChanged.
        _paintArea = Template.FindName("PART_PaintArea", this) as Image;
        _mainContent = Template.FindName("PART_MainContent", this) as ContentPresenter;

        _timer = new DispatcherTimer();
        _timer.Tick += OnTimerTick;

        base.OnApplyTemplate();
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
        // Animates only when both parts exist, the presenter has a nonzero laid-out size and both
        // the old and the new content are non-null; the first content set, with old null, just
        // swaps.
        if (_paintArea != null && _mainContent != null && _mainContent.ActualHeight > 0 && _mainContent.ActualWidth > 0 && oldContent != null && newContent != null)
        {
            // give option to cancel transition
            if (newContent is ITransitioningContent transitioningContent && !transitioningContent.CanAnimateTransition)
            {
                return;
            }

            // The snapshot is the presenter as currently rendered, sized to this control's actual
            // size.
            _paintArea.Source = CreateBrushFromVisual(_mainContent);

            BeginAnimateContentReplacement();
        }

        base.OnContentChanged(oldContent, newContent);

        ContentChanged?.Invoke(this, EventArgs.Empty);
    }



    private void BeginAnimateContentReplacement()
    {
        var newContentTransform = new TranslateTransform();
        var oldContentPaintAreaTransform = new TranslateTransform();

        // X is the fallback; in the default case both ends are 0, so nothing moves.
        DependencyProperty animatedProperty = TranslateTransform.XProperty;

        _paintArea.RenderTransform = oldContentPaintAreaTransform;
        _mainContent.RenderTransform = newContentTransform;

        _paintArea.Visibility = Visibility.Visible;

        // animateIn carries the new content from its start offset to 0, while animateOut carries
        // the snapshot from 0 to its exit offset.
        DoubleAnimation animateIn = new()
        {
            To = 0,
            Duration = Duration,
            EasingFunction = _easingFunction
        };

        DoubleAnimation animateOut = new()
        {
            From = 0,
            Duration = Duration,
            EasingFunction = _easingFunction
        };

        // Example: with Right and ActualWidth 400, the new content moves from X=400 to 0 and the
        // snapshot from 0 to -480; Left mirrors this, while Up and Down use ActualHeight and Y.
        switch (Transition)
        {
            case TransitionType.Right:
                animateIn.From = ActualWidth;
                animateOut.To = -ActualWidth * 1.2;
                animatedProperty = TranslateTransform.XProperty;
                break;
            case TransitionType.Left:
                animateIn.From = -ActualWidth;
                animateOut.To = ActualWidth * 1.2;
                animatedProperty = TranslateTransform.XProperty;
                break;
            case TransitionType.Up:
                animateIn.From = ActualHeight;
                animateOut.To = -ActualHeight * 1.2;
                animatedProperty = TranslateTransform.YProperty;
                break;
            case TransitionType.Down:
                animateIn.From = -ActualHeight;
                animateOut.To = ActualHeight * 1.2;
                animatedProperty = TranslateTransform.YProperty;
                break;
            // No movement here, but animateIn still runs for Duration, so Completed and
            // AnimationFinished still fire.
            default:
                animateIn.From = 0;
                animateOut.To = 0;
                break;
        }

        // We need the OnContentTransformChanged so the new content pops to the top when it's done it's animation.

        var dependencyProperty = DependencyPropertyDescriptor.FromProperty(animatedProperty, newContentTransform.GetType());
        // The descriptor calls OnContentTransformChanged on each change of the animated value,
        // that is, every animation frame.
        dependencyProperty.AddValueChanged(newContentTransform, OnContentTransformChanged);

        // Clean up the DependencyPropertyDescriptor event handler when the animation ends
        EventHandler animationCompletedHandler = null!;
        // The handler is declared first so the lambda can refer to itself and unsubscribe, and
        // each transition leaves no handlers behind.
        animationCompletedHandler = (sender, args) =>
        {
            dependencyProperty.RemoveValueChanged(newContentTransform, OnContentTransformChanged);
            animateIn.Completed -= animationCompletedHandler;
            OnAnimationFinished();
        };

        animateIn.Completed += animationCompletedHandler;

        // Completed is attached before the animation starts, so it cannot be missed.
        newContentTransform.BeginAnimation(animatedProperty, animateIn);

        if (Fade)
        {
            _paintArea.Visibility = Visibility.Collapsed;
            // The fade reuses one animation per control and takes its length from the slide.
            _fadeAnimation.Duration = animateIn.Duration;
            _mainContent.BeginAnimation(OpacityProperty, _fadeAnimation);
        }
        else
        {
            oldContentPaintAreaTransform.BeginAnimation(animatedProperty, animateOut);
            // animateIn.Duration always holds a TimeSpan here, because it came from the TimeSpan
            // property, so the snapshot collapses when the slide ends.
            _timer.Interval = animateIn.Duration.TimeSpan;
            _timer.Start();
        }
    }

    /// <summary>
    /// Re-measures the adorner layer over the main content so adorners follow it while it moves; if
    /// there is no layer, nothing happens.
    /// </summary>
    protected void OnContentTransformChanged(object? sender, EventArgs? e)
    {
        var layer = AdornerLayer.GetAdornerLayer(_mainContent);

        if (layer != null)
        {
            layer.InvalidateMeasure();
        }
    }

    /// <summary>
    /// Single-shot: the first tick hides the snapshot and stops the timer.
    /// </summary>
    private void OnTimerTick(object? sender, EventArgs e)
    {
        _paintArea.Visibility = Visibility.Collapsed;
        _timer.Stop();
    }

    private RenderTargetBitmap CreateBrushFromVisual(Visual v)
    {
        if (v == null)
        {
            throw new ArgumentNullException("v");
        }

        // Sizes are truncated to whole pixels at 96 DPI, so a width of 400.7 gives 400 px; Pbgra32
        // keeps alpha premultiplied.
        var target = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
        target.Render(v);
        return target;
    }

    private void OnAnimationFinished()
    {
        // Raised from animateIn's Completed, after the transform listener is removed.
        AnimationFinished?.Invoke(this, EventArgs.Empty);
    }
    #endregion methods



    #region fields and properties
    /// <summary>
    /// Frozen in the static constructor and shared by all instances.
    /// </summary>
    public static readonly PowerEase _easingFunction;

    private Image _paintArea = default!;
    private ContentPresenter _mainContent = default!;
    private DispatcherTimer _timer = default!;
    /// <summary>
    /// Created in the constructor and reused on each transition that fades.
    /// </summary>
    private DoubleAnimation _fadeAnimation = default!;

    /// <summary>
    /// No default is given, so Transition starts at the enum's default value.
    /// </summary>
    public static readonly DependencyProperty TransitionProperty = DependencyProperty.Register(nameof(Transition), typeof(TransitionType), typeof(TransitioningContentControl));

    /// <summary>
    /// Defaults to true, so fading is the usual path.
    /// </summary>
    public static readonly DependencyProperty FadeProperty = DependencyProperty.Register(
        nameof(Fade),
        typeof(bool),
        typeof(TransitioningContentControl),
        new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Defaults to 300 ms for the slide and the fade alike.
    /// </summary>
    public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
        nameof(Duration),
        typeof(TimeSpan),
        typeof(TransitioningContentControl),
        new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(300)));

    public IEasingFunction EasingFunction => _easingFunction;

    /// <summary>
    /// Null until OnApplyTemplate has found the part.
    /// </summary>
    public ContentPresenter MainContent => _mainContent;

    public event EventHandler? AnimationFinished;

    /// <summary>
    /// Raised after the base handling, also when no animation ran, but not when the new content
    /// cancels its transition.
    /// </summary>
    public event EventHandler? ContentChanged;

    public TransitionType Transition
    {
        get => (TransitionType)GetValue(TransitionProperty);
        set => SetValue(TransitionProperty, value);
    }

    public bool Fade
    {
        get => (bool)GetValue(FadeProperty);
        set => SetValue(FadeProperty, value);
    }

    public TimeSpan Duration
    {
        get => (TimeSpan)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }
    #endregion fields and properties
}
