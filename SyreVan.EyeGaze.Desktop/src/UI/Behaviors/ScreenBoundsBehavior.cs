/*
 * Reports an element's on-screen rectangle, in device pixels, to a data context that implements
 * IScreenBounds. The behavior stores the element's screen origin in the ElementPoint attached
 * property. It recomputes the bounds when the element resizes, its data context changes, the data
 * context raises ScreenBoundsChanged, or its window moves, resizes or leaves the minimized state.
 * Changes to the Scale and Padding attached properties recompute through a static path that needs
 * no behavior instance.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SyreVan.EyeGaze.UI;
using SyreVan.UI;

namespace SyreVan.EyeGaze.Desktop.UI.Behaviors
{
    public class ScreenBoundsBehavior : EventualDetachmentBehavior<FrameworkElement>
    {
        /// <summary>
        /// Screen coordinates of the element's top-left corner on screen; the behavior refreshes
        /// them only while Scale is null.
        /// </summary>
        public static readonly DependencyProperty ElementPointProperty = DependencyProperty.RegisterAttached("ElementPoint", typeof(Point), typeof(ScreenBoundsBehavior), new PropertyMetadata(default(Point)));

        public static Point GetElementPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(ElementPointProperty);
        }

        public static void SetElementPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(ElementPointProperty, value);
        }

        /// <summary>
        /// Changing Scale recomputes the bounds through the new transform; the property binds
        /// two-way by default.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.RegisterAttached("Scale", typeof(ScaleTransform), typeof(ScreenBoundsBehavior), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnScaleOrPaddingChanged));

        public static ScaleTransform GetScale(DependencyObject obj)
        {
            return (ScaleTransform)obj.GetValue(ScaleProperty);
        }

        public static void SetScale(DependencyObject obj, ScaleTransform value)
        {
            obj.SetValue(ScaleProperty, value);
        }

        public static void OnScaleOrPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On a Padding change NewValue is a Thickness, so the cast gives null and the bounds
            // are computed without a transform.
            UpdateScreenBounds(d as FrameworkElement, e.NewValue as ScaleTransform);
        }

        public static readonly DependencyProperty PaddingProperty = DependencyProperty.RegisterAttached("Padding", typeof(Thickness), typeof(ScreenBoundsBehavior), new FrameworkPropertyMetadata(default(Thickness), OnScaleOrPaddingChanged));

        public static Thickness GetPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PaddingProperty);
        }

        public static void SetPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PaddingProperty, value);
        }

        private Window _window;
        private WindowState _windowState;

        public ScreenBoundsBehavior() : base((e) => e)
        {
        }

        public ScreenBoundsBehavior(Func<FrameworkElement, FrameworkElement> getContainingElement) : base(getContainingElement)
        {
        }

        /// <summary>
        /// The old window's handlers are removed before the new ones are added, so after a switch
        /// only the current window triggers updates.
        /// </summary>
        private void UpdateWindow(Window newWindow)
        {
            if (_window != null)
            {
                _window.StateChanged -= OnWindowStateChanged;
                _window.LocationChanged -= OnWindowChanged;
                _window.SizeChanged -= OnWindowChanged;
            }
            _window = newWindow;
            if (_window != null)
            {
                _window.StateChanged += OnWindowStateChanged;
                _window.LocationChanged += OnWindowChanged;
                _window.SizeChanged += OnWindowChanged;
            }
        }

        protected override void OnFirstLoaded()
        {
            AssociatedObject.SizeChanged += OnSizeChanged;
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            AttachViewModelHandlers(AssociatedObject.DataContext as IScreenBoundsChanged);
            UpdateWindow(Window.GetWindow(AssociatedObject));
            UpdateScreenBounds();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= OnSizeChanged;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            // Passing null unsubscribes from the current window and clears the stored reference.
            UpdateWindow(null);
            DetachViewModelHandlers();
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            var newState = _window.WindowState;
            // _windowState filters out StateChanged events that bring no real change; restoring
            // from minimized triggers a recompute.
            if (_windowState != newState)
            {
                _windowState = newState;
                // Minimized states are skipped, so the last bounds computed outside the minimized
                // state stay in place.
                if (newState != WindowState.Minimized)
                    UpdateScreenBounds();
            }
        }

        private void OnWindowChanged(object sender, EventArgs e)
        {
            if (_window.WindowState != WindowState.Minimized)
                UpdateScreenBounds();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScreenBounds();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AttachViewModelHandlers(e.NewValue as IScreenBoundsChanged);
            UpdateScreenBounds();
        }

        private IScreenBoundsChanged _viewModel;

        private void AttachViewModelHandlers(IScreenBoundsChanged target)
        {
            // The previous view model is unhooked first, so a replaced data context stops
            // triggering updates.
            DetachViewModelHandlers();
            _viewModel = target;
            if (_viewModel != null)
            {
                _viewModel.ScreenBoundsChanged += OnScreenBoundsChanged;
            }
        }

        private void DetachViewModelHandlers()
        {
            if (_viewModel != null)
            {
                _viewModel.ScreenBoundsChanged -= OnScreenBoundsChanged;
            }
        }

        private void OnScreenBoundsChanged(object sender, EventArgs e)
        {
            UpdateScreenBounds();
        }

        private void UpdateScreenBounds()
        {
            // PointToScreen throws when the element is not connected to a PresentationSource, so
            // such elements are skipped, as are elements that are not hit-test visible.
            if (!AssociatedObject.IsHitTestVisible || PresentationSource.FromVisual(AssociatedObject) == null)
                return;

            if (GetScale(AssociatedObject) == null)
            {
                // Right-to-left flow mirrors the x axis, so x = ActualWidth is the element's left
                // edge on screen; in both cases the stored point is the top-left corner.
                SetElementPoint(AssociatedObject, AssociatedObject.PointToScreen(new Point(AssociatedObject.FlowDirection == FlowDirection.LeftToRight ? 0 : AssociatedObject.ActualWidth, 0)));
            }

            UpdateScreenBounds(AssociatedObject);
        }

        private static void UpdateScreenBounds(FrameworkElement element, ScaleTransform transform = null)
        {
            if (!(element.DataContext is IScreenBounds dataContext))
                return;

            var origin = GetElementPoint(element);
            var padding = GetPadding(element);
            // The origin is already in screen pixels, so the padding offsets are scaled by the DPI
            // ratios, while width and height stay in DIPs until the end. Example: origin (100,
            // 50), Padding.Left 10, XRatio 1.5, ActualWidth 200 and 10 padding on each side give X
            // 115 and width 180, which is reported as 270.
            var rect = new Rect(origin.X + padding.Left * DpiHelper.XRatio, origin.Y + padding.Top * DpiHelper.YRatio, Math.Max(0, element.ActualWidth - padding.Left - padding.Right), Math.Max(0, element.ActualHeight - padding.Top - padding.Bottom));
            if (transform != null)
            {
                // Scaling is done about the transform's center shifted by the rect position. The
                // shift is added to the passed ScaleTransform itself.
                transform.CenterX += rect.X;
                transform.CenterY += rect.Y;
                rect = transform.TransformBounds(rect);
            }

            // X and Y are already in screen pixels; only the size is converted from DIPs here.
            dataContext.ScreenBounds = new SyreVan.Common.Rect(rect.X, rect.Y, rect.Width * DpiHelper.XRatio, rect.Height * DpiHelper.YRatio);
        }
    }
}
