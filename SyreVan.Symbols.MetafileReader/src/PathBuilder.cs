using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records;

namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>
    /// The current path of the playback device context: figures of lines and Bézier curves from the current position.
    /// Once its geometry has been taken (drawn or clipped to), the next figure begins a new path. Each call that
    /// may change nothing tells whether it did, so that the records that change nothing can be left out.
    /// </summary>
    internal class PathBuilder
    {
        private class Figure
        {
            public readonly Point Start;
            public readonly List<Point[]> Segments = new List<Point[]>();
            public bool IsClosed;

            public Figure(Point start)
            {
                Start = start;
            }
        }

        private readonly List<Figure> _figures = new List<Figure>();
        private Figure _openFigure;
        private Point _position;
        private bool _taken;

        public PlatformFillRule FillRule { get; set; } = PlatformFillRule.EvenOdd;

        /// <summary>The records that made the path.</summary>
        public List<RecordBase> Records { get; } = new List<RecordBase>();

        public bool Drawn { get; set; }

        public bool Clipped { get; set; }

        /// <summary>Discards the path; false when there was none.</summary>
        public bool BeginPath()
        {
            if (_figures.Count == 0)
                return false;

            _figures.Clear();
            _openFigure = null;
            _taken = false;
            return true;
        }

        /// <summary>Ends the open figure, closing it if asked; false when no figure was open.</summary>
        public bool EndPath(bool close = false)
        {
            if (_openFigure == null)
                return false;

            _openFigure.IsClosed = close;
            _openFigure = null;
            return true;
        }

        /// <summary>Ends the open figure and moves the current position; false when that changes nothing.</summary>
        public bool MoveTo(Point point)
        {
            bool changed = EndPath() | point != _position;
            _position = point;
            return changed;
        }

        public void LineTo(Point point)
        {
            AddLineSegment(point, point);
        }

        public void AddLineSegment(Point point, Point position)
        {
            GetOpenFigure().Segments.Add(new[] { point });
            _position = position;
        }

        public void AddBezierSegment(Point controlPoint1, Point controlPoint2, Point endPoint, Point position)
        {
            GetOpenFigure().Segments.Add(new[] { controlPoint1, controlPoint2, endPoint });
            _position = position;
        }

        public void CloseAllFigures()
        {
            foreach (var figure in _figures)
                figure.IsClosed = true;
            _openFigure = null;
        }

        public PlatformGeometry GetGeometry()
        {
            var geometry = PlatformFactory.CreateStreamGeometry();
            geometry.FillRule = FillRule;
            using (var context = geometry.Open())
            {
                foreach (var figure in _figures)
                {
                    context.BeginFigure(figure.Start, true, figure.IsClosed);
                    foreach (var segment in figure.Segments)
                    {
                        if (segment.Length == 1)
                            context.LineTo(segment[0], true);
                        else
                            context.BezierTo(segment[0], segment[1], segment[2], true);
                    }
                }
            }

            _taken = true;
            return geometry;
        }

        private Figure GetOpenFigure()
        {
            if (_openFigure == null)
            {
                if (_taken)
                {
                    _figures.Clear();
                    _taken = false;
                }

                _openFigure = new Figure(_position);
                _figures.Add(_openFigure);
            }

            return _openFigure;
        }
    }
}
