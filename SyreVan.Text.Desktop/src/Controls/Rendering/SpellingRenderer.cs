/*
 * Draws a red wavy underline with a round-capped pen that is built once in the constructor and
 * reused for every call. Each call clips to a thin band below the baseline and traces the wave as
 * quadratic Bézier segments.
 */
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Text.Controls.Rendering
{
	class SpellingRenderer
	{
		readonly PlatformPen _pen;

		public SpellingRenderer()
		{
			_pen = PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(Colors.Red));
			_pen.SetLineCap(PlatformPenLineCap.Round);
		}

		public void Underline(PlatformDrawingContext drawingContext, double x, double width, double y)
		{
			// The clip band runs from y+2 to y+6 and is exactly width wide, so the last wave
			// period, which can overshoot the end, is trimmed.
			drawingContext.PushRectangleClip(new Rect(
			   new Point(x, y + 2),
			   new Size(width, 4)));
			PlatformStreamGeometry streamGeometry = PlatformFactory.CreateStreamGeometry();
			{
				using PlatformStreamGeometryContext streamGeometryContext = streamGeometry.Open();
				// The wave's centre line is y+4, with control points 2 above and below it.
				double y2 = y + 2 + 2;
				double end = x + width;
				streamGeometryContext.BeginFigure(new Point(x, y2), false, false);
				// Each pass adds one 4.5-wide period made of an up-curve and a down-curve, so a
				// width of 9 gives 3 periods and the last one is clipped.
				while (x <= end)
				{
					streamGeometryContext.QuadraticBezierTo(new Point(x + (4.5 / 4), y2 - 2), new Point(x + (4.5 / 2), y2), true);
					streamGeometryContext.QuadraticBezierTo(new Point(x + (4.5 / 4) + (4.5 / 2), y2 + 2), new Point(x + 4.5, y2), true);
					x += 4.5;
				}
			}
			// No fill brush is given, so only the stroke is drawn.
			drawingContext.DrawGeometry(null, _pen, streamGeometry);

			drawingContext.Pop();
		}
	}
}
