/*
 * Draws a face-shaped avatar of a tracked user inside a centred square, plus side bands that warn
 * when the user is near an edge. OnFrameChanged compares each new CustomMonitorFrame set through
 * Frame with the previous one. It caches per-eye quality, copies eye positions, and animates the
 * opacity and eye-opening properties only when a found or lost flag changes. Those properties are
 * registered with AffectsRender, so each animation step re-runs OnRender, which rebuilds all
 * geometry from the current values. The static geometry helpers take positions in control pixels
 * and rotate each shape by the angle of the line between the eyes.
 */
using SyreVan.EyeGaze.Desktop.UI.Converters;
using SyreVan.EyeGaze.Desktop.Util;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;
using SyreVan.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using MathEx = SyreVan.MathEx;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Thickness = System.Windows.Thickness;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    public class EyeGazeMonitorFace : EyeGazePositioningGuideControlBase
    {
        /// <summary>
        /// Colour the non-guide avatar blends towards as the adjusted distance grows.
        /// </summary>
        private static readonly Color _monitorRed = Color.FromRgb(255, 0, 0);
        /// <summary>
        /// Fill for the proximity warning bands when the positioning guide style is on.
        /// </summary>
        private static readonly Brush _poorQualityBrush = MonitorInfoQualityToBrushConverter.Convert(MonitorInfoQuality.Poor);

        /// <summary>
        /// Null here and assigned once in the static constructor from application resources.
        /// </summary>
        private static readonly Brush? _mediumGray = null;
        private static readonly Brush? _darkGray = null;

        /// <summary>
        /// Per-eye qualities from the latest frame, read only by the per-eye branch of OnRender.
        /// </summary>
        private MonitorInfoQuality? _leftEyeQuality;
        private MonitorInfoQuality? _rightEyeQuality;

        /// <summary>
        /// Frame is the control's input: its change callback turns each frame into the animated
        /// properties below.
        /// </summary>
        public static readonly DependencyProperty FrameProperty = DependencyProperty.Register(
            nameof(Frame),
            typeof(CustomMonitorFrame),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(
                null,
                (obj, args) => (obj as EyeGazeMonitorFace)?.OnFrameChanged(args)));
        /// <summary>
        /// Distance ratio from the frame source; null counts as 1.0 in
        /// GetPositiveErrorAdjustedDistance and as Poor quality in GetAvatarBrush.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register(
            nameof(Distance),
            typeof(double?),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Eye positions are normalized to the drawing square, 0 to 1 on each axis, and OnRender
        /// scales them by the square's side length.
        /// </summary>
        public static readonly DependencyProperty ActualLeftEyePositionProperty = DependencyProperty.Register(
            nameof(ActualLeftEyePosition),
            typeof(Point),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(default(Point), FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ActualRightEyePositionProperty = DependencyProperty.Register(
            nameof(ActualRightEyePosition),
            typeof(Point),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(default(Point), FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Animated between 0 and 1 and used as the height-to-width ratio of the eye ellipse, so 0
        /// draws a flat closed eye and 1 an open circle.
        /// </summary>
        public static readonly DependencyProperty LeftEyeActualDiameterProperty = DependencyProperty.Register(
            nameof(LeftEyeActualDiameter),
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty RightEyeActualDiameterProperty = DependencyProperty.Register(
            nameof(RightEyeActualDiameter),
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// OnRender moves each eye this fraction of the eye separation towards the other eye.
        /// </summary>
        public static readonly DependencyProperty MonitorImageScaleProperty = DependencyProperty.Register(
            nameof(MonitorImageScale),
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new PropertyMetadata(1.0));
        public static readonly DependencyProperty MonitorTypeProperty = DependencyProperty.Register(
            nameof(MonitorType),
            typeof(EyeGazeMonitorType),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(EyeGazeMonitorType.Basic, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Animated to 1 when eyes are found and to 0 when not, and applied as one pushed opacity
        /// around the whole avatar.
        /// </summary>
        public static readonly DependencyProperty AvatarOpacityProperty = DependencyProperty.Register(
            nameof(AvatarOpacity),
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// These four per-side warning opacities are registered by string name with no CLR wrapper,
        /// and are read and written only through _boundsMap.
        /// </summary>
        public static readonly DependencyProperty TopProximityBoundOpacityProperty = DependencyProperty.Register(
            "TopProximityBoundOpacity",
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty LeftProximityBoundOpacityProperty = DependencyProperty.Register(
            "LeftProximityBoundOpacity",
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty RightProximityBoundOpacityProperty = DependencyProperty.Register(
            "RightProximityBoundOpacity",
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty BottomProximityBoundOpacityProperty = DependencyProperty.Register(
            "BottomProximityBoundOpacity",
            typeof(double),
            typeof(EyeGazeMonitorFace),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Links each side to its opacity property, so OnFrameChanged and OnRender handle the same
        /// four sides in one loop.
        /// </summary>
        private readonly Dictionary<MonitorBounds, DependencyProperty> _boundsMap = new Dictionary<MonitorBounds, DependencyProperty>
        {
            [MonitorBounds.Top] = TopProximityBoundOpacityProperty,
            [MonitorBounds.Left] = LeftProximityBoundOpacityProperty,
            [MonitorBounds.Right] = RightProximityBoundOpacityProperty,
            [MonitorBounds.Bottom] = BottomProximityBoundOpacityProperty
        };

        /// <summary>
        /// Control-point stretch for the face outline: 1.2 on the smaller-Y half and its inverse on
        /// the larger-Y half, giving a tapered outline.
        /// </summary>
        private const double Skew = 1.2;
        private const double InverseSkew = 1.0 / Skew;
        /// <summary>
        /// Face half-width and half-height as multiples of the eye separation.
        /// </summary>
        private const double WidthRatio = 1.2;
        private const double HeightRatio = 1.4;
        /// <summary>
        /// Eye radius as a fraction of the eye separation.
        /// </summary>
        private const double EyeRadiusRatio = 0.15;
        /// <summary>
        /// MouthWidth is the mouth half-width as a fraction of the face half-width, and MouthSize
        /// is the mouth half-thickness as a fraction of the face half-height.
        /// </summary>
        private const double MouthWidth = 0.3;
        private const double MouthSize = 0.03;
        /// <summary>
        /// Subtracted from the absolute distance before it drives colour and mouth curve, so
        /// distances up to 0.35 count as zero.
        /// </summary>
        private const double DistanceError = 0.35;
        /// <summary>
        /// Passed to AddMarginFromPercentage to get the inner rectangle that the warning bands are
        /// cut from.
        /// </summary>
        private const double ProximityBoundsSize = 0.1;

        public CustomMonitorFrame Frame
        {
            get => (CustomMonitorFrame)GetValue(FrameProperty);
            set => SetValue(FrameProperty, value);
        }

        private void OnFrameChanged(DependencyPropertyChangedEventArgs args)
        {
            // A null frame on either side becomes an empty CustomMonitorFrame, so the comparisons
            // below also work for the first frame and when the frame is cleared.
            var frame = args.NewValue as CustomMonitorFrame ?? new CustomMonitorFrame();
            var lastFrame = args.OldValue as CustomMonitorFrame ?? new CustomMonitorFrame();

            _leftEyeQuality = frame.LeftEyeQuality;
            _rightEyeQuality = frame.RightEyeQuality;

            // A position updates only when that eye is present, so a lost eye keeps its last
            // position while its diameter animates to 0.
            if (frame?.LeftEye is { } leftEye)
                ActualLeftEyePosition = leftEye.ToWinPoint();

            if (frame?.RightEye is { } rightEye)
                ActualRightEyePosition = rightEye.ToWinPoint();

            // Each call starts an animation only when the found flag differs between the two
            // frames; repeated frames leave the properties alone.
            AnimateNormalizedDoubleDependencyProperty(frame.EyesFound, lastFrame.EyesFound, AvatarOpacityProperty);
            AnimateNormalizedDoubleDependencyProperty(frame.LeftEyeFound, lastFrame.LeftEyeFound,
                LeftEyeActualDiameterProperty);
            AnimateNormalizedDoubleDependencyProperty(frame.RightEyeFound, lastFrame.RightEyeFound,
                RightEyeActualDiameterProperty);

            foreach (var bound in _boundsMap)
            {
                // A side warning counts only while eyes are found, so losing the eyes fades every
                // band even if the warning list is unchanged.
                var previouslyEnabled = lastFrame.EyesFound && lastFrame.ProximityWarnings?.Contains(bound.Key) == true;
                var enabled = frame.EyesFound && frame.ProximityWarnings?.Contains(bound.Key) == true;

                AnimateNormalizedDoubleDependencyProperty(enabled, previouslyEnabled, bound.Value);
            }
        }

        /// <summary>
        /// Animates a 0-to-1 property towards 1 when enable is true and towards 0 otherwise,
        /// starting from its current value, which may be mid-animation.
        /// </summary>
        private void AnimateNormalizedDoubleDependencyProperty(
            bool enable, bool previouslyEnabled, DependencyProperty property)
        {
            if (enable != previouslyEnabled)
            {
                var endValue = enable ? 1.0 : 0.0;

                var startValue = (double)GetValue(property);
                // The time passed scales with the remaining distance: a property at 0.4 heading to
                // 1.0 gets 0.6 of AnimationHelper.DefaultAnimationTime, so a reversal mid-fade
                // keeps the same speed.
                var rate = Math.Abs(endValue - startValue) * AnimationHelper.DefaultAnimationTime;
                AnimationHelper.Animate(this, property, startValue, endValue, rate, null,
                    AnimationHelper.PowerEasy);
            }
        }

        static EyeGazeMonitorFace()
        {
            // Owning Foreground with AffectsRender makes a foreground change redraw the control,
            // since OnRender and GetAvatarBrush use it as a colour.
            TextBlock.ForegroundProperty.AddOwner(typeof(EyeGazeMonitorFace), new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.AffectsRender));

            // Runs at type initialization, so Application.Current must exist and hold these two
            // keys as SolidColorBrush values, or the cast throws.
            _mediumGray = (SolidColorBrush)System.Windows.Application.Current.Resources["EgMediumGray"];
            _darkGray = (SolidColorBrush)System.Windows.Application.Current.Resources["EgDarkGray"];
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Everything is drawn in the largest centred square: for a 300 by 200 control the side
            // is 200 and the origin is (50, 0).
            var daCircle = Math.Min(ActualWidth, ActualHeight);
            var origin = new Point((ActualWidth - daCircle) * 0.5, (ActualHeight - daCircle) * 0.5);

            var left = new Point(origin.X + ActualLeftEyePosition.X * daCircle,
                origin.Y + ActualLeftEyePosition.Y * daCircle);
            var right = new Point(origin.X + ActualRightEyePosition.X * daCircle,
                origin.Y + ActualRightEyePosition.Y * daCircle);

            // line points from the right eye to the left, centre is their midpoint, and angle is
            // the eye-line tilt in degrees, the arcsine of the vertical difference over the
            // separation.
            var line = left - right;
            var centre = right + line * 0.5;
            var angle = MathEx.RadianToDegree(Math.Asin((right.Y - left.Y) / line.Length));

            // Moves each eye towards the other by MonitorImageScale times the separation, leaving
            // (1 - 2 × scale) of it; 0.25 halves it. line is recomputed, so eye and face sizes
            // follow, but angle and centre keep their unscaled values.
            if (MonitorImageScale != 1.0)
            {
                left -= line * MonitorImageScale;
                right += line * MonitorImageScale;
                line = left - right;
            }

            // Guide style uses fixed brushes; otherwise the bands take the foreground, and the
            // square and its inner rectangle are transparent.
            var qualityColor = UsePositioningGuideStyle ? _poorQualityBrush : TextBlock.GetForeground(this);
            var boundsColor = UsePositioningGuideStyle ? _mediumGray : Brushes.Transparent;
            var borderColor = UsePositioningGuideStyle ? _darkGray : Brushes.Transparent;

            // Corner radius is 2% of the square in guide style, with square corners otherwise.
            var radius = UsePositioningGuideStyle ? daCircle * 0.02 : 0;

            var boundsRect = new Rect
            {
                X = origin.X,
                Y = origin.Y,
                Width = daCircle,
                Height = daCircle,
            };
            var border = new RectangleGeometry(boundsRect, radius, radius);
            var proximityBounds = new RectangleGeometry(boundsRect.AddMarginFromPercentage(ProximityBoundsSize));
            // Everything below is clipped to the rounded square, so bands and avatar never draw
            // past its corners.
            using (drawingContext.Clip(border))
            {
                drawingContext.DrawGeometry(borderColor, null, border);
                drawingContext.DrawGeometry(boundsColor, null, proximityBounds);

                foreach (var bound in _boundsMap)
                {
                    // Sides at zero opacity are skipped; the others draw at their animated
                    // opacity.
                    var opacity = (double)GetValue(bound.Value);
                    if (0.0 < opacity)
                    {
                        var boundsGeometry = CreateProximityBoundsGeometry(bound.Key, daCircle, origin);
                        // Cutting the inner rectangle out of the side's triangle leaves only the
                        // strip between it and that side's outer edge.
                        boundsGeometry = Geometry.Combine(boundsGeometry, proximityBounds, GeometryCombineMode.Exclude,
                        null);

                        using (drawingContext.Opacity(opacity))
                        {
                            drawingContext.DrawGeometry(qualityColor, null, boundsGeometry);
                        }
                    }
                }

                // AvatarOpacity fades the face and eyes together as tracking is gained or lost.
                using (drawingContext.Opacity(AvatarOpacity))
                {
                    switch (MonitorType)
                    {
                        // These two types draw one face with the eyes and mouth cut out as holes,
                        // coloured by distance.
                        case EyeGazeMonitorType.Basic:
                        case EyeGazeMonitorType.Digilent:
                            var eyes = CreateEyesGeometry(left, right, line, angle, LeftEyeActualDiameter,
                                RightEyeActualDiameter);
                            var face = Geometry.Combine(
                                CreateFaceGeometry(centre, line.Length * WidthRatio, line.Length * HeightRatio, angle,
                                    Distance),
                                eyes, GeometryCombineMode.Exclude, null);

                                drawingContext.DrawGeometry(GetAvatarBrush(),
                                null, face);
                            break;
                        // This type draws only the two eyes, each coloured by its own cached
                        // quality rather than by distance.
                        case EyeGazeMonitorType.Tobii:
                            var leftEye = CreateEyeGeometry(left, line, angle, LeftEyeActualDiameter);
                            var rightEye = CreateEyeGeometry(right, line, angle, RightEyeActualDiameter);

                                drawingContext.DrawGeometry(GetAvatarBrush(_leftEyeQuality),
                                null, leftEye);
                                drawingContext.DrawGeometry(GetAvatarBrush(_rightEyeQuality),
                                null, rightEye);
                            break;
                        // Any other monitor type value throws during render.
                        default:
                            throw new NotImplementedException(
                                $"Unexpected monitor type set on custom monitor - {MonitorType}");
                    }
                }
            }
        }

        /// <summary>
        /// In guide style the brush comes from a quality: the override if given, otherwise
        /// Distance's quality, otherwise Poor when Distance is null. Otherwise the foreground is
        /// blended towards red by the adjusted distance, for example 0.65 for Distance 1.0. This
        /// path needs Foreground to be a SolidColorBrush.
        /// </summary>
        private Brush GetAvatarBrush(MonitorInfoQuality? qualityOverride = null)
        {
            if (UsePositioningGuideStyle)
                return MonitorInfoQualityWindowsColors.ToQualityBrush(
                    qualityOverride ?? Distance?.ToDistanceQuality() ?? MonitorInfoQuality.Poor);
            else
            {
                var distance = GetPositiveErrorAdjustedDistance(Distance);
                return new SolidColorBrush(
                    AnimationHelper.ColourInterpolation(((SolidColorBrush)TextBlock.GetForeground(this)).Color,
                        _monitorRed, distance));
            }
        }

        /// <summary>
        /// Returns the triangle between one side of the unit square and its centre, so the four
        /// triangles tile the square; Top is (0,0), (0.5,0.5), (1,0).
        /// </summary>
        private static Point[] GetNormalizedProximityBoundsPoints(MonitorBounds bounds)
        {
            switch (bounds)
            {
                case MonitorBounds.Top:
                    return new[] {new Point(0.0, 0.0), new Point(0.5, 0.5), new Point(1.0, 0.0)};
                case MonitorBounds.Left:
                    return new[] {new Point(0.0, 0.0), new Point(0.5, 0.5), new Point(0.0, 1.0)};
                case MonitorBounds.Right:
                    return new[] {new Point(1.0, 0.0), new Point(0.5, 0.5), new Point(1.0, 1.0)};
                case MonitorBounds.Bottom:
                    return new[] {new Point(0.0, 1.0), new Point(0.5, 0.5), new Point(1.0, 1.0)};
                default:
                    throw new NotImplementedException($"Unexpected proximity bounds - {bounds}");
            }
        }
        /// <summary>
        /// Maps the unit triangle through Scale(size) and Add(offset), called with the square's
        /// side and origin, and then builds a closed path through the three points.
        /// </summary>
        private static Geometry CreateProximityBoundsGeometry(MonitorBounds alignment, double size, Point offset)
        {
            var points = GetNormalizedProximityBoundsPoints(alignment)
                .Select(p => p.Scale(size).Add(offset))
                .ToList();

            var lineSegments = points
                .Select(p => new LineSegment(p, true))
                .ToArray();

            return new PathGeometry(new[] { new PathFigure(points[0], lineSegments, true) });
        }

        /// <summary>
        /// An ellipse centred on the eye, with a horizontal radius of 15% of the separation and a
        /// vertical radius of that times diameter, rotated about its own centre by angle. Eyes 100
        /// px apart with diameter 0.5 give 15 by 7.5.
        /// </summary>
        private static Geometry CreateEyeGeometry(Point p, Vector line, double angle, double diameter)
        {
            var eyeRadius = line.Length * EyeRadiusRatio;

            return new EllipseGeometry(p, eyeRadius, eyeRadius * diameter)
            {
                Transform = new RotateTransform(angle)
                {
                    CenterX = p.X,
                    CenterY = p.Y
                }
            };
        }
        private static Geometry CreateEyesGeometry(Point p1, Point p2, Vector line, double angle,
            double leftEyeDiameter, double rightEyeDiameter)
        {
            var leftEye = CreateEyeGeometry(p1, line, angle, leftEyeDiameter);
            var rightEye = CreateEyeGeometry(p2, line, angle, rightEyeDiameter);
            // The union is excluded from the face as a single shape, so both eyes become holes.
            return Geometry.Combine(leftEye, rightEye, GeometryCombineMode.Union, null);
        }

        /// <summary>
        /// radiusX and radiusY are the face half-width and half-height; distanceRatio only bends
        /// the mouth.
        /// </summary>
        private static Geometry CreateFaceGeometry(Point centre, double radiusX, double radiusY, double angle,
            double? distanceRatio)
        {
            var distance = GetPositiveErrorAdjustedDistance(distanceRatio);

            // The outline's middle sits 0.2 half-heights below the eye midpoint on screen, so the
            // eyes fall in the upper part of the face.
            var top = new Point(centre.X, centre.Y + radiusY * 0.2);

            var down = new Point(top.X, top.Y - radiusY);
            var up = new Point(top.X, top.Y + radiusY);

            var left = new Point(top.X - radiusX, top.Y);
            var right = new Point(top.X + radiusX, top.Y);

            // Bézier points come in triples of two controls and an end point. The four triples
            // trace down, right, up, left and back to down, and each first control equals its
            // start point.
            var upLeftPair = new PolyBezierSegment
            {
                IsSmoothJoin = true
            };
            upLeftPair.Points.Add(down);
            // The outward Skew controls on the smaller-Y half and the inward InverseSkew controls
            // on the larger-Y half make the outline wider near the eyes than at the bottom.
            upLeftPair.Points.Add(new Point(top.X + radiusX * Skew, down.Y));
            upLeftPair.Points.Add(right);

            upLeftPair.Points.Add(right);
            upLeftPair.Points.Add(new Point(top.X + radiusX * InverseSkew, up.Y));
            upLeftPair.Points.Add(up);

            upLeftPair.Points.Add(up);
            upLeftPair.Points.Add(new Point(top.X - radiusX * InverseSkew, up.Y));
            upLeftPair.Points.Add(left);

            upLeftPair.Points.Add(left);
            upLeftPair.Points.Add(new Point(top.X - radiusX * Skew, down.Y));
            upLeftPair.Points.Add(down);

            // Rotating about the eye midpoint tilts the outline with the eye line.
            var geometry = new PathGeometry
            {
                Transform = new RotateTransform(angle)
                {
                    CenterX = centre.X,
                    CenterY = centre.Y
                }
            };

            // The figure is not marked closed, but its last segment ends back at down, so the
            // filled shape is complete.
            geometry.Figures.Add(new PathFigure(down, new[] {upLeftPair}, false));

            // The mouth centre lies 0.75 half-heights below the eye midpoint.
            var mouthCentre = new Point(centre.X, centre.Y + 0.75 * radiusY);

            // At adjusted distance 0 the corners sit 0.0975 half-heights above the mouth centre,
            // curving upward. At 0.325 they are level, and at 0.65, the value for a null Distance,
            // they sit 0.0975 below, curving downward.
            var mouthCentreOffset = mouthCentre.Y - (radiusY * MouthWidth * 0.325) + (radiusY * MouthWidth * distance);
            var ml = new Point(centre.X - (radiusX * MouthWidth), mouthCentreOffset);
            var mr = new Point(centre.X + (radiusX * MouthWidth), mouthCentreOffset);

            // Thickness is 3% of the half-height on each side of the curve, and the mouth rotates
            // about the face centre, not its own.
            var mouthGeometry = CreateMouthGeometry(ml, mouthCentre, mr, angle, MouthSize * radiusY, centre);

            return Geometry.Combine(geometry, mouthGeometry, GeometryCombineMode.Exclude, null);
        }
        /// <summary>
        /// Builds a closed, filled band from the left corner through the centre to the right corner
        /// and back. It bulges actualMouthSize to one side going out and to the other coming back.
        /// </summary>
        private static Geometry CreateMouthGeometry(Point left, Point centre, Point right, double angle,
            double actualMouthSize, Point faceCentre)
        {
            var geometry = new StreamGeometry
            {
                Transform = new RotateTransform(angle)
                {
                    CenterX = faceCentre.X,
                    CenterY = faceCentre.Y
                }
            };
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(left, true, true);
                ctx.BezierTo(left, new Point(left.X, centre.Y - actualMouthSize),
                    new Point(centre.X, centre.Y - actualMouthSize), true, true);
                ctx.BezierTo(new Point(centre.X, centre.Y - actualMouthSize),
                    new Point(right.X, centre.Y - actualMouthSize), right, true, true);
                ctx.BezierTo(right, new Point(right.X, centre.Y + actualMouthSize),
                    new Point(centre.X, centre.Y + actualMouthSize), true, true);
                ctx.BezierTo(new Point(centre.X, centre.Y + actualMouthSize),
                    new Point(left.X, centre.Y + actualMouthSize), left, true, true);
            }

            return geometry;
        }
        /// <summary>
        /// Absolute distance minus 0.35, floored at 0, with null counted as 1.0: 1.0 gives 0.65,
        /// -0.8 gives 0.45 and 0.2 gives 0.
        /// </summary>
        private static double GetPositiveErrorAdjustedDistance(double? distance)
        {
            return Math.Max(0.0, (distance.HasValue ? Math.Abs(distance.Value) : 1.0) - DistanceError);
        }

        public double? Distance
        {
            get => (double?)GetValue(DistanceProperty);
            set => SetValue(DistanceProperty, value);
        }

        public Point ActualLeftEyePosition
        {
            get => (Point)GetValue(ActualLeftEyePositionProperty);
            set => SetValue(ActualLeftEyePositionProperty, value);
        }

        public Point ActualRightEyePosition
        {
            get => (Point)GetValue(ActualRightEyePositionProperty);
            set => SetValue(ActualRightEyePositionProperty, value);
        }

        public double LeftEyeActualDiameter
        {
            get => (double)GetValue(LeftEyeActualDiameterProperty);
            set => SetValue(LeftEyeActualDiameterProperty, value);
        }

        public double RightEyeActualDiameter
        {
            get => (double)GetValue(RightEyeActualDiameterProperty);
            set => SetValue(RightEyeActualDiameterProperty, value);
        }

        public double MonitorImageScale
        {
            get => (double)GetValue(MonitorImageScaleProperty);
            set => SetValue(MonitorImageScaleProperty, value);
        }

        public EyeGazeMonitorType MonitorType
        {
            get => (EyeGazeMonitorType)GetValue(MonitorTypeProperty);
            set => SetValue(MonitorTypeProperty, value);
        }

        public double AvatarOpacity
        {
            get => (double)GetValue(AvatarOpacityProperty);
            set => SetValue(AvatarOpacityProperty, value);
        }
    }
}
