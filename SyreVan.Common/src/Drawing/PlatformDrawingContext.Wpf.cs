/*
 * Plays drawing commands on a WPF DrawingContext. A context built on a target sends each command
 * to Play as the common code records it. DrawDrawing replays another context's recorded commands
 * straight through Play without recording them here, so this context's command list, transform and
 * clip stay as they were.
 */
using System.Windows.Media;

namespace SyreVan.Drawing
{
    public partial class PlatformDrawingContext
    {
        private readonly DrawingContext _target;

        /// <summary>A drawing context that draws each command on a WPF drawing context as it records it.</summary>
        public PlatformDrawingContext(DrawingContext target)
        {
            _target = target;
        }

        /// <summary>Draws here, under the transforms and clips in force, what another drawing recorded.</summary>
        public void DrawDrawing(PlatformDrawingContext drawing)
        {
            foreach (var command in drawing.Commands)
                Play(command);
        }

        partial void Play(PlatformDrawingCommand command)
        {
            // A context made with the parameterless constructor has no target, so it only records
            // and nothing reaches WPF.
            if (_target == null)
                return;

            switch (command.Kind)
            {
                case PlatformDrawingCommandKind.Rectangle:
                    _target.DrawRectangle(command.Brush.ToWpfBrush(), command.Pen.ToWpfPen(), command.Rect.ToWpfRect());
                    break;
                case PlatformDrawingCommandKind.RoundedRectangle:
                    _target.DrawRoundedRectangle(command.Brush.ToWpfBrush(), command.Pen.ToWpfPen(), command.Rect.ToWpfRect(), command.RadiusX, command.RadiusY);
                    break;
                case PlatformDrawingCommandKind.Ellipse:
                    // WPF takes an ellipse by centre and radii, so Point and the radii are passed;
                    // the Rect stored when recording is only its bounds.
                    _target.DrawEllipse(command.Brush.ToWpfBrush(), command.Pen.ToWpfPen(), command.Point.ToWpfPoint(), command.RadiusX, command.RadiusY);
                    break;
                case PlatformDrawingCommandKind.Geometry:
                    _target.DrawGeometry(command.Brush.ToWpfBrush(), command.Pen.ToWpfPen(), command.Geometry.ToWpfGeometry());
                    break;
                case PlatformDrawingCommandKind.Line:
                    _target.DrawLine(command.Pen.ToWpfPen(), command.Point.ToWpfPoint(), command.Point2.ToWpfPoint());
                    break;
                case PlatformDrawingCommandKind.Text:
                    _target.DrawText(command.Text.ToWpfFormattedText(), command.Point.ToWpfPoint());
                    break;
                case PlatformDrawingCommandKind.Image:
                    // A disposed image has no data left to draw, so its command is skipped and the
                    // commands after it still play.
                    if (!command.Image.IsDisposed)
                        _target.DrawImage(command.Image.ToWpfImage(), command.Rect.ToWpfRect());
                    break;
                case PlatformDrawingCommandKind.PushTransform:
                    _target.PushTransform(command.Transform.ToWpfTransform());
                    break;
                case PlatformDrawingCommandKind.PushClip:
                    // PushRectangleClip stores only a Rect and no geometry, so a rectangle
                    // geometry is built from it. PushClip stores both, and its geometry is used.
                    _target.PushClip(command.Geometry != null ? command.Geometry.ToWpfGeometry() : new RectangleGeometry(command.Rect.ToWpfRect()));
                    break;
                case PlatformDrawingCommandKind.PushOpacity:
                    _target.PushOpacity(command.Opacity);
                    break;
                case PlatformDrawingCommandKind.PushGuidelineSet:
                    _target.PushGuidelineSet(new GuidelineSet(command.GuidelinesX, command.GuidelinesY));
                    break;
                // Each push kind above pushes exactly once on the WPF target, so each recorded Pop
                // undoes one of them and keeps WPF's stack in step with the common context's.
                case PlatformDrawingCommandKind.Pop:
                    _target.Pop();
                    break;
            }
        }
    }
}
