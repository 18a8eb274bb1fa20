using System;
using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>
    /// Where shapes, text and images are drawn. Without a screen renderer (WPF) it stands in for the screen: it records
    /// each call as a <see cref="PlatformDrawingCommand"/>, with the transform and clip in force. A platform that draws
    /// for real plays each command as it is recorded (<see cref="Play"/>).
    /// </summary>
    public partial class PlatformDrawingContext : IDisposable
    {
        private readonly List<PlatformDrawingCommand> _commands = new List<PlatformDrawingCommand>();
        private readonly Stack<PlatformDrawingCommand> _pushed = new Stack<PlatformDrawingCommand>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public PlatformDrawingContext()
        {
        }

        public IReadOnlyList<PlatformDrawingCommand> Commands => _commands;

        /// <summary>The transforms pushed and not yet popped, combined.</summary>
        public PlatformTransform Transform { get; private set; } = PlatformFactory.IdentityTransform;

        /// <summary>The clip pushed last and not yet popped, as pushed (under the transform in force then), or null.</summary>
        public PlatformDrawingCommand Clip { get; private set; }

        public void DrawRectangle(PlatformBrush brush, PlatformPen pen, Rect rectangle) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Rectangle) { Brush = brush, Pen = pen, Rect = rectangle });

        public void DrawRoundedRectangle(PlatformBrush brush, PlatformPen pen, Rect rectangle, double radiusX, double radiusY) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.RoundedRectangle) { Brush = brush, Pen = pen, Rect = rectangle, RadiusX = radiusX, RadiusY = radiusY });

        public void DrawEllipse(PlatformBrush brush, PlatformPen pen, Point center, double radiusX, double radiusY) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Ellipse) { Brush = brush, Pen = pen, Point = center, RadiusX = radiusX, RadiusY = radiusY, Rect = new Rect(center.X - radiusX, center.Y - radiusY, 2 * radiusX, 2 * radiusY) });

        public void DrawGeometry(PlatformBrush brush, PlatformPen pen, PlatformGeometry geometry) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Geometry) { Brush = brush, Pen = pen, Geometry = geometry, Rect = geometry.Bounds });

        public void DrawLine(PlatformPen pen, Point point0, Point point1) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Line) { Pen = pen, Point = point0, Point2 = point1, Rect = new Rect(Math.Min(point0.X, point1.X), Math.Min(point0.Y, point1.Y), Math.Abs(point1.X - point0.X), Math.Abs(point1.Y - point0.Y)) });

        public void DrawText(PlatformFormattedText formattedText, Point origin) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Text) { Brush = formattedText.Foreground, Text = formattedText, Point = origin, Rect = formattedText.BuildGeometry(origin).Bounds });

        public void DrawImage(PlatformImage image, Rect rectangle) =>
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Image) { Image = image, Rect = rectangle });

        public void PushTransform(PlatformTransform transform) =>
            Push(new PlatformDrawingCommand(PlatformDrawingCommandKind.PushTransform) { Transform = transform });

        public void PushRectangleClip(Rect rectangle) =>
            Push(new PlatformDrawingCommand(PlatformDrawingCommandKind.PushClip) { Rect = rectangle });

        public void PushClip(PlatformGeometry geometry) =>
            Push(new PlatformDrawingCommand(PlatformDrawingCommandKind.PushClip) { Geometry = geometry, Rect = geometry.Bounds });

        public void PushOpacity(double opacity) =>
            Push(new PlatformDrawingCommand(PlatformDrawingCommandKind.PushOpacity) { Opacity = opacity });

        /// <summary>Pushes lines that drawing snaps to: x coordinates of vertical ones, y coordinates of horizontal ones.</summary>
        public void PushGuidelineSet(double[] guidelinesX, double[] guidelinesY) =>
            Push(new PlatformDrawingCommand(PlatformDrawingCommandKind.PushGuidelineSet) { GuidelinesX = guidelinesX, GuidelinesY = guidelinesY });

        /// <summary>Undoes the last push.</summary>
        public void Pop()
        {
            if (_pushed.Count == 0)
                throw new InvalidOperationException("Pop without a push.");

            var popped = _pushed.Pop();
            Record(new PlatformDrawingCommand(PlatformDrawingCommandKind.Pop));
            Transform = popped.TransformBefore;
            Clip = popped.ClipBefore;
        }

        /// <summary>Keeps an object alive while the drawing is in use, and disposes of it with the drawing.</summary>
        public void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        public void Dispose()
        {
            foreach (var disposable in _disposables)
                disposable.Dispose();
            _disposables.Clear();
        }

        private void Push(PlatformDrawingCommand command)
        {
            command.TransformBefore = Transform;
            command.ClipBefore = Clip;
            Record(command);
            _pushed.Push(command);
            if (command.Kind == PlatformDrawingCommandKind.PushTransform)
                Transform = PlatformTransform.Multiply(command.Transform, Transform);
            else if (command.Kind == PlatformDrawingCommandKind.PushClip)
                Clip = command;
        }

        private void Record(PlatformDrawingCommand command)
        {
            command.WorldTransform = Transform;
            command.WorldClip = Clip;
            _commands.Add(command);
            Play(command);
        }

        /// <summary>Lets a platform that draws for real play each command.</summary>
        partial void Play(PlatformDrawingCommand command);
    }

    public enum PlatformDrawingCommandKind
    {
        Rectangle,
        RoundedRectangle,
        Ellipse,
        Geometry,
        Line,
        Text,
        Image,
        PushTransform,
        PushClip,
        PushOpacity,
        PushGuidelineSet,
        Pop,
    }

    /// <summary>One call made on a <see cref="PlatformDrawingContext"/>.</summary>
    public sealed class PlatformDrawingCommand
    {
        public PlatformDrawingCommand(PlatformDrawingCommandKind kind)
        {
            Kind = kind;
        }

        public PlatformDrawingCommandKind Kind { get; }
        public PlatformBrush Brush { get; set; }
        public PlatformPen Pen { get; set; }

        /// <summary>The rectangle drawn, pushed as clip, or holding what was drawn, in the drawing's own coordinates.</summary>
        public Rect Rect { get; set; }

        /// <summary>An ellipse's centre, a text's origin or a line's start.</summary>
        public Point Point { get; set; }

        /// <summary>A line's end.</summary>
        public Point Point2 { get; set; }

        public double Opacity { get; set; }
        public double[] GuidelinesX { get; set; }
        public double[] GuidelinesY { get; set; }

        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
        public PlatformGeometry Geometry { get; set; }
        public PlatformFormattedText Text { get; set; }
        public PlatformImage Image { get; set; }

        /// <summary>The transform pushed.</summary>
        public PlatformTransform Transform { get; set; }

        /// <summary>The transforms in force when the command was given, combined.</summary>
        public PlatformTransform WorldTransform { get; set; }

        /// <summary>The clip in force when the command was given, or null.</summary>
        public PlatformDrawingCommand WorldClip { get; set; }

        /// <summary>Where the drawing lands: <see cref="Rect"/> under <see cref="WorldTransform"/>.</summary>
        public Rect Bounds => WorldTransform.TransformBounds(Rect);

        internal PlatformTransform TransformBefore { get; set; }
        internal PlatformDrawingCommand ClipBefore { get; set; }

        public override string ToString() => $"{Kind} {Rect} {Brush} {Geometry}{Text}";
    }
}
