/*
 * Draws the text caret of a SymbolTextBoxView as a WPF adorner on the layer of the control's inner
 * symbol text block. The constructor joins that layer and subscribes to keyboard-focus changes.
 * Those changes show or hide the caret and re-read the system caret width. Callers position the
 * caret by setting GetOffset, CursorHeight and SymbolRunOwner, and start blinking with
 * BeginCursorAnimation; OnRender then draws one rectangle taken from GetDrawRect. Dispose removes
 * the subscription and takes the adorner off the same layer.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Text.Controls.Views;

namespace SyreVan.Text.Controls.Adorners
{
    public class CursorAdorner : Adorner, IDisposable
    {
        private int _cursorWidth;
        private SymbolTextBoxView _control;
        private Func<SyreVan.Common.Point> _getoffset;
        private double _cursorHeight;
        private SymbolRunView _symbolRunOwner;

        // static

        static CursorAdorner()
        {
            // With hit testing off for the whole type, the caret never takes mouse input aimed at
            // the text under it.
            IsHitTestVisibleProperty.OverrideMetadata(
                typeof(CursorAdorner), new FrameworkPropertyMetadata(false));

            UseLayoutRoundingProperty.OverrideMetadata(
                typeof(CursorAdorner),
                new FrameworkPropertyMetadata(true));
        }

        // public

        public CursorAdorner(
            UIElement adornedElement,
            SymbolTextBoxView control)
            : base(adornedElement)
        {
            // Both arguments are required; either one null throws ArgumentNullException without a
            // parameter name.
            if (adornedElement == null || control == null)
            {
                throw new ArgumentNullException();
            }

            Name = "CURSOR";
            _control = control;
            _control.IsKeyboardFocusWithinChanged += OnFocusChanged;

            // The layer is looked up from InnerSymbolTextBlock, not from adornedElement; if there
            // is none, the adorner is not added, and Dispose repeats the same lookup to remove it.
            var ar = System.Windows.Documents.AdornerLayer.GetAdornerLayer(control.InnerSymbolTextBlock);
            if (ar != null)
            {
                ar.Add(this);
            }

            // Runs the focus handler once up front so visibility and _cursorWidth are set before
            // the first real focus change.
            OnFocusChanged(this, new DependencyPropertyChangedEventArgs());
        }

        public void Dispose()
        {
            _control.IsKeyboardFocusWithinChanged -= OnFocusChanged;

            var ar = System.Windows.Documents.AdornerLayer.GetAdornerLayer(_control.InnerSymbolTextBlock);
            if (ar != null)
            {
                ar.Remove(this);
            }
        }

        public void BeginCursorAnimation()
        {
            var time = TimeSpan.FromSeconds(.35);

            // One cycle lasts 0.7 s, with opacity 1 from 0 s and 0 from 0.35 s. With AutoReverse
            // and Forever the caret is on for the first 0.35 s, then alternates 0.7 s off and 0.7
            // s on.
            var da = new DoubleAnimationUsingKeyFrames
            {
                Duration = new Duration(time.Add(time)),
                RepeatBehavior = RepeatBehavior.Forever,
                AutoReverse = true
            };

            da.KeyFrames.Add(new DiscreteDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
            da.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(time)));
            da.Freeze();

            // Calling this again replaces the running opacity animation, which restarts the blink.
            BeginAnimation(UIElement.OpacityProperty, da);

            InvalidateVisual();
        }

        // private

        private double CalculateRenderCursorWidth()
        {
            // Don't render the cursor width when the adorner is not part of the live visual tree,
            // since PointToScreen will throw.
            if (PresentationSource.FromVisual(this) == null)
            {
                return _cursorWidth;
            }

            // deltaPixel is how many screen pixels one layout unit covers, so dividing by it keeps
            // the caret _cursorWidth device pixels wide. At 150% scaling deltaPixel is 1.5, and a
            // width of 1 becomes about 0.67 units. Math.Abs covers a mirrored transform where the
            // difference is negative.
            double deltaPixel = PointToScreen(new System.Windows.Point(1, 0)).X - PointToScreen(new System.Windows.Point(0, 0)).X;
            // A zero difference would divide by zero, so the raw width is used instead.
            if (deltaPixel != 0)
            {
                return _cursorWidth / Math.Abs(deltaPixel);
            }

            return _cursorWidth;
        }

        // protected

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The caret is filled with the control's TextBlock.Foreground, so it takes the text
            // colour.
            Render(new PlatformDrawingContext(drawingContext), new PlatformBrush(System.Windows.Controls.TextBlock.GetForeground(_control)));
        }

        // private

        private void OnFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The caret shows only while keyboard focus is inside the control.
            Visibility = _control.IsKeyboardFocusWithin ? Visibility.Visible : Visibility.Hidden;

            // CaretWidth is read from the current user's Control Panel\Desktop key on every focus
            // change; a missing key or value sets the width to 1.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", false))
            {
                object? keyValue = key?.GetValue("CaretWidth");
                _cursorWidth = keyValue != null ? (int)keyValue : 1;
            }
        }

        /// <summary>
        /// Replacing an owner that still has a parent invalidates that old owner so it repaints;
        /// assigning the same owner again only stores it.
        /// </summary>
        public SymbolRunView SymbolRunOwner
        {
            get => _symbolRunOwner;
            set
            {
                if (_symbolRunOwner != null && _symbolRunOwner != value && _symbolRunOwner.Parent != null)
                {
                    _symbolRunOwner.InvalidateVisual();
                }

                _symbolRunOwner = value;
            }
        }

        /// <summary>
        /// The callback is stored, not evaluated: GetDrawRect calls it on each render, and a null
        /// callback places the caret at the origin.
        /// </summary>
        public Func<SyreVan.Common.Point> GetOffset
        {
            set
            {
                _getoffset = value;
                InvalidateVisual();
            }
        }

        public double CursorHeight
        {
            set
            {
                // An equal height skips the redraw.
                if (_cursorHeight == value) { return; }

                _cursorHeight = value;
                InvalidateVisual();
            }
        }

        public SyreVan.Common.Rect GetDrawRect()
        {
            var renderWidth = CalculateRenderCursorWidth();
            var offset = _getoffset != null ? _getoffset() : new SyreVan.Common.Point();

            // The rectangle is centred on offset.X; an offset of 10 with a render width of 2 spans
            // 9 to 11.
            return new SyreVan.Common.Rect(
                offset.X - .5 * renderWidth,
                offset.Y,
                renderWidth,
                _cursorHeight);
        }

        void Render(PlatformDrawingContext drawingContext, PlatformBrush foreground)
        {
            var rect = GetDrawRect();

            // Carets narrower than 1.5 units draw fully opaque and wider ones at half opacity, on
            // top of the blinking opacity; a width of 1 draws at 1, a width of 2 at 0.5.
            drawingContext.PushOpacity(rect.Width < 1.5 ? 1 : .5);
            drawingContext.DrawRectangle(foreground, PlatformFactory.CreatePen(false), rect);
            drawingContext.Pop();
        }
    }
}
