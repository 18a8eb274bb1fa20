/*
 * Decodes a WMF arc and draws it with the currently selected pen and brush. If the start and end
 * points coincide, it draws the whole ellipse of the bounding box instead. Otherwise
 * CheckForLargeArc derives the centre and both angles, and only after that does CheckOutOfBounds
 * clamp the points into the box. The arc geometry is built with the path builder's current fill
 * rule. The fields hold each call's working values and are overwritten every time.
 */
using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class ArcRecord : RecordBase
    {
        private bool _isLargeArc;
        private Point _endPoint;
        private Point _startPoint;
        private Rect _boundingBox;
        private Point _centre;
        private Double _startAngle;
        private Double _endAngle;

        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            // Each point is stored y first, then x; the box follows as bottom, right, top, left.
            short yEnd = reader.ReadInt16();
            short xEnd = reader.ReadInt16();
            _endPoint = new Point(xEnd, yEnd);

            short yStart = reader.ReadInt16();
            short xStart = reader.ReadInt16();
            _startPoint = new Point(xStart, yStart);

            short bottom = reader.ReadInt16();
            short right = reader.ReadInt16();
            short top = reader.ReadInt16();
            short left = reader.ReadInt16();

            _boundingBox = new Rect(new Point(left, top), new Size(Math.Abs(right - left), Math.Abs(bottom - top)));

            if (_startPoint != _endPoint)
            {
                MetafilePen pen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
                PlatformBrush brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

                // Angles are taken from the points as read; the clamping after this affects only
                // the points passed to the geometry.
                CheckForLargeArc();

                CheckOutOfBounds();

                var geometry = PlatformFactory.CreateArcGeometry(drawingStateManager.DrawingState.PathBuilder.FillRule, _startPoint, _endPoint, _startAngle, _endAngle, _boundingBox, _centre, _isLargeArc);
                drawingStateManager.DrawingContext.DrawGeometry(brush, pen.Pen, geometry);
            }
            else
            {
                // This rectangle is built from raw edges without Math.Abs, unlike _boundingBox.
                var rect = new Rect(left, top, right - left, bottom - top);
                EllipseRecord.DrawEllipse(drawingStateManager, rect, this);
            }
        }

        /// <summary>
        /// The angle at start is kept, and the end angle is lowered by 2π whenever it lies above
        /// it, so the sweep start minus end is never negative. Example: a box from 0,0 to 100,100
        /// with start (100,50) and end (50,100) gives angles 0 and π/2. The end becomes -3π/2, the
        /// sweep is 3π/2, and the arc is large.
        /// </summary>
        private void CheckForLargeArc()
        {
            _centre = new Point(_boundingBox.Width / 2 + _boundingBox.Left, _boundingBox.Height / 2 + _boundingBox.Top);
            _startAngle = Math.Atan2((double)(_startPoint.Y - _centre.Y), (double)(_startPoint.X - _centre.X));
            _endAngle = Math.Atan2((double)(_endPoint.Y - _centre.Y), (double)(_endPoint.X - _centre.X));

            if (_endAngle > _startAngle)
                _endAngle -= 2 * System.Math.PI;

            if (_startAngle - _endAngle > System.Math.PI)
                _isLargeArc = true;
        }

        /// <summary>
        /// Clamps each coordinate of both points into the bounding box edges.
        /// </summary>
        private void CheckOutOfBounds()
        {
            if (_startPoint.X < _boundingBox.Left)
                _startPoint.X = _boundingBox.Left;
            else if (_startPoint.X > _boundingBox.Right)
                _startPoint.X = _boundingBox.Right;

            if (_startPoint.Y > _boundingBox.Bottom)
                _startPoint.Y = _boundingBox.Bottom;
            else if (_startPoint.Y < _boundingBox.Top)
                _startPoint.Y = _boundingBox.Top;

            if (_endPoint.X < _boundingBox.Left)
                _endPoint.X = _boundingBox.Left;
            else if (_endPoint.X > _boundingBox.Right)
                _endPoint.X = _boundingBox.Right;

            if (_endPoint.Y > _boundingBox.Bottom)
                _endPoint.Y = _boundingBox.Bottom;
            else if (_endPoint.Y < _boundingBox.Top)
                _endPoint.Y = _boundingBox.Top;
        }
    }
}
