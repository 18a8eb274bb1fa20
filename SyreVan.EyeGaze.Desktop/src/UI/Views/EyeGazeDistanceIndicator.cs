/*
 * Draws a vertical distance gauge: a rounded bar split into Poor, Better, Good, Better and Poor
 * bands from top to bottom, a short line across its centre, and an optional triangle at the right
 * edge for the current normalized distance. Band heights come from DistanceQualityBounds, and all
 * sizes scale with ActualWidth and ActualHeight. In positioning-guide style the bands use shared
 * per-quality converter brushes. Otherwise three shades are derived from the inherited text
 * foreground and rebuilt whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyreVan.EyeGaze.Desktop.UI.Converters;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    public class EyeGazeDistanceIndicator : EyeGazePositioningGuideControlBase
    {
        /// <summary>
        /// These ratios scale with ActualWidth; for example, width 40 gives a 16-wide bar from x 12
        /// to 28, plus a 10-wide centre line and a 10-wide marker.
        /// </summary>
        private const double BarWidthRatio = 0.4;

        private const double BarMarginRatio = 0.3;

        private const double MarkerWidthRatio = 0.25;

        private const double MiddleMarkerLineRatio = 0.25;
        /// <summary>
        /// Read once when the type is first used, so Application.Current must exist and hold an
        /// EgMediumGray solid brush by then.
        /// </summary>
        private static readonly Brush _mediumGray = (SolidColorBrush)Application.Current.Resources["EgMediumGray"];

        /// <summary>
        /// One brush per MonitorInfoQuality value, built once for all instances and used only in
        /// positioning-guide style.
        /// </summary>
        private static Dictionary<MonitorInfoQuality, SolidColorBrush> _defaultBrushes =
            Enum.GetValues(typeof(MonitorInfoQuality)).OfType<MonitorInfoQuality>().ToDictionary(
                m => m, m => MonitorInfoQualityToBrushConverter.Convert(m));

        /// <summary>
        /// Empty until the first render or foreground change fills the Good, Better and Poor keys.
        /// </summary>
        private readonly Dictionary<MonitorInfoQuality, SolidColorBrush> _brushes =
            new Dictionary<MonitorInfoQuality, SolidColorBrush>();

        public static readonly DependencyProperty NormalizedDistanceProperty = DependencyProperty.Register(
            "NormalizedDistance", typeof(double?), typeof(EyeGazeDistanceIndicator),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public double? NormalizedDistance
        {
            get { return (double?)GetValue(NormalizedDistanceProperty); }
            set { SetValue(NormalizedDistanceProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var baseBrush = TextBlock.GetForeground(this) as SolidColorBrush;
            // Fills the shades lazily if no foreground change has done so yet, falling back to
            // white when the foreground is not a solid colour.
            if (!_brushes.Any())
            {
                UpdateNonDefaultStyleBrushes((baseBrush == null) ? Colors.White : baseBrush.Color);
            }

            var brushes = UsePositioningGuideStyle ? _defaultBrushes : _brushes;
            var colorBrush = UsePositioningGuideStyle ? baseBrush ?? Brushes.Black : brushes[MonitorInfoQuality.Good];
            var lineBrush = UsePositioningGuideStyle ? _mediumGray : brushes[MonitorInfoQuality.Poor];
            // Poor and Better heights are halved because each is shared between the top and bottom
            // of the bar.
            var goodHeight = ActualHeight * DistanceQualityBounds.GetNormalizedBounds(MonitorInfoQuality.Good);
            var middleHeight = ActualHeight * DistanceQualityBounds.GetNormalizedBounds(MonitorInfoQuality.Poor) * 0.5;
            var edgeHeight = ActualHeight * DistanceQualityBounds.GetNormalizedBounds(MonitorInfoQuality.Better) * 0.5;

            var barWidth = ActualWidth * BarWidthRatio;
            var barMargin = ActualWidth * BarMarginRatio;
            var halfBarWidth = barWidth * 0.5;

            // The rounded end pieces are lengthened by half the bar width and drawn first. The
            // square bands drawn after them cover the inner rounded corners, so only the outer
            // ends show as round; reversing the draw order would expose those corners.
            var top = new Rect(barMargin, 0, barWidth, middleHeight + halfBarWidth);
            var upper = new Rect(barMargin, middleHeight, barWidth, edgeHeight);
            var good = new Rect(barMargin, upper.Y + edgeHeight, barWidth, goodHeight);
            var lower = new Rect(barMargin, good.Y + goodHeight, barWidth, edgeHeight);
            var bottom = new Rect(barMargin, lower.Y + edgeHeight - halfBarWidth, barWidth, middleHeight + halfBarWidth);

            drawingContext.DrawRoundedRectangle(brushes[MonitorInfoQuality.Poor], null, top, halfBarWidth, halfBarWidth);
            drawingContext.DrawRoundedRectangle(brushes[MonitorInfoQuality.Poor], null, bottom, halfBarWidth,
                halfBarWidth);

            drawingContext.DrawRectangle(brushes[MonitorInfoQuality.Better], null, upper);
            drawingContext.DrawRectangle(brushes[MonitorInfoQuality.Better], null, lower);
            drawingContext.DrawRectangle(brushes[MonitorInfoQuality.Good], null, good);

            var middleY = ActualHeight * 0.5;
            var middleMarkerLine = ActualWidth * MiddleMarkerLineRatio;
            var middleMarkerLineStart = barMargin + (barWidth - middleMarkerLine) * 0.5;
            drawingContext.DrawLine(new Pen(lineBrush, 1), new Point(middleMarkerLineStart, middleY),
                new Point(middleMarkerLineStart + middleMarkerLine, middleY));

            // With no distance, only the bar and centre line are drawn.
            if (NormalizedDistance == null)
            {
                return;
            }

            var markerLongSide = ActualWidth * MarkerWidthRatio;
            // Maps -1 to the top edge, 0 to the centre and 1 to the bottom; for example, height
            // 200 and distance 0.5 give y 150.
            var markerY = middleY + NormalizedDistance.Value * middleY;
            var triangle = new PathGeometry
            {
                Figures =
                [
                    new PathFigure(new Point(ActualWidth - markerLongSide, markerY),
                    [
                        new PolyLineSegment(
                        [
                            new(ActualWidth, markerY - markerLongSide * 0.5),
                            new(ActualWidth, markerY + markerLongSide * 0.5)
                        ], true)
                    ], true)
                ]
            };

            var markerPen = new Pen
            {
                Brush = colorBrush, Thickness = ActualWidth * 0.05, LineJoin = PenLineJoin.Round,
                StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round
            };
            drawingContext.DrawGeometry(colorBrush, markerPen, triangle);
        }

        private static void OnForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EyeGazeDistanceIndicator control && e.NewValue is SolidColorBrush brush)
            {
                control.UpdateNonDefaultStyleBrushes(brush.Color);
            }
        }

        private void UpdateNonDefaultStyleBrushes(Color baseColor)
        {
            SyreVan.Common.Color.RGBtoHSL(baseColor.R, baseColor.G, baseColor.B, out double hue,
                out double saturation, out double lightness);
            // Steps a third of the way toward black for light colours and toward white for dark
            // ones, so both shades stay within range. For example, lightness 0.9 gives Better 0.6
            // and Poor 0.3, while 0.2 gives about 0.47 and 0.73.
            var diff = ((lightness > 0.5) ? -lightness : 1.0 - lightness) / 3.0;

            SyreVan.Common.Color.HSLtoRGB(hue, saturation, lightness + diff, out byte r2, out byte g2, out byte b2);
            SyreVan.Common.Color.HSLtoRGB(hue, saturation, lightness + diff * 2.0, out byte r3, out byte g3, out byte b3);

            _brushes[MonitorInfoQuality.Good] = new SolidColorBrush(baseColor);
            // Alpha is copied from the base colour so all three bands share its transparency.
            _brushes[MonitorInfoQuality.Better] = new SolidColorBrush(
                new Color { A = baseColor.A, R = r2, G = g2, B = b2 });
            _brushes[MonitorInfoQuality.Poor] = new SolidColorBrush(
                new Color { A = baseColor.A, R = r3, G = g3, B = b3 });

            InvalidateVisual();
        }

        static EyeGazeDistanceIndicator()
        {
            // Registers the text foreground for this type with a render-affecting callback, so a
            // set or inherited solid foreground rebuilds the shades; the callback ignores
            // non-solid brushes.
            TextBlock.ForegroundProperty.AddOwner(typeof(EyeGazeDistanceIndicator),
                new FrameworkPropertyMetadata { AffectsRender = true, PropertyChangedCallback = OnForegroundChanged });
        }
    }
}
