/*
 * Static helpers that turn a character range of a text run into a rectangle and paint highlight
 * rectangles. A range's rectangle comes from the run view's formatted-text widths and is shifted
 * by the run's offset. Painting clamps negative sizes, grows the rectangle by a margin on every
 * side and fills it at half opacity inside a pushed guideline set. Brushes come from the block
 * view model's colours, and an unset selection colour yields the transparent brush.
 */
using SyreVan.Drawing;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.Controls.Views;
using SyreVan.UI.Converters;

using Rect = SyreVan.Common.Rect;

namespace SyreVan.Text.Controls.Rendering
{
	static class SelectionRenderer
	{
		public static PlatformBrush GetHighlightBrush(SymbolRunViewModel symbolRun)
		{
			return new PlatformBrush(ColorToBrushConverter.Convert(symbolRun.SymbolTextBlockViewModel.HighlightBrush));
		}

		public static PlatformBrush GetSelectionBrush(SymbolRunViewModel symbolRun)
		{
			if (symbolRun.SymbolTextBlockViewModel.SelectionBrush.HasValue)
				return new PlatformBrush(ColorToBrushConverter.Convert(symbolRun.SymbolTextBlockViewModel.SelectionBrush.Value));

			return PlatformFactory.TransparentBrush;
		}

		public static void HighlightText(int selStart, int selLength, double height, PlatformBrush brush, bool roundCorners, double margin, PlatformDrawingContext drawingContext, TextRunView view)
		{
			// An out-of-range selection comes back as Rect.Empty, so nothing is drawn for it.
			Rect rect = GetTextRect(selStart, selLength, height, view);
			if (!rect.IsEmpty)
				HighlightRect(rect, brush, roundCorners, margin, drawingContext);
		}
		public static Rect GetTextRect(int selStart, int selLength, double height, TextRunView view)
		{
			// The range end must not pass the text length; for text of length 5, start 3 with
			// length 3 gives 6 and returns an empty rectangle.
			if (selStart + selLength <= view.ViewModel.Text.ToString().Length)
			{
				// A start of 0 skips one formatting call, and the width is then the whole
				// formatted width at selStart + selLength.
				double offset = selStart > 0 ?
					view.GetFormattedText(view.ViewModel, selStart).WidthIncludingTrailingWhitespace
					: 0;
				double width =
					view.GetFormattedText(view.ViewModel, selStart + selLength).WidthIncludingTrailingWhitespace
					- offset;

				// Height is taken from the caller, not measured, and x and y are moved by the run
				// view's Offset.
				return new Rect(offset + view.Offset.X, view.Offset.Y, width, height);
			}
			return Rect.Empty;
		}

		public static void HighlightRect(Rect rect, PlatformBrush brush, bool roundCorners, double margin, PlatformDrawingContext drawingContext)
		{
			HighlightRect(rect.X, rect.Y, rect.Width, rect.Height, brush, roundCorners, margin, drawingContext);
		}

		public static void HighlightRect(double x, double y, double width, double height, PlatformBrush brush, bool roundCorners, double margin, PlatformDrawingContext drawingContext)
		{
			if (width < 0)
				width = 0;

			if (height < 0)
				height = 0;

			Rect rect = GetHighlightRect(x, y, width, height, margin);

			// The radius is capped at 5 and at half the unmargined width; a width of 6 gives a
			// radius of 3.
			double radius = roundCorners ? System.Math.Min(width / 2, 5) : 0;

			// Each push here is undone by one of the two Pops below, in reverse order: first the
			// opacity, then the guidelines.
			drawingContext.PushGuidelineSet(new[] { rect.Left, rect.Right }, new[] { rect.Top, rect.Bottom });
			drawingContext.PushOpacity(0.5);
			drawingContext.DrawRoundedRectangle(brush, null, rect, radius, radius);
			drawingContext.Pop();
			drawingContext.Pop();
		}

		public static Rect GetHighlightRect(double x, double y, double width, double height, double margin)
		{
			if (width < 0)
				width = 0;

			if (height < 0)
				height = 0;

			// The margin grows the rectangle on all four sides; x 10, width 20 and margin 2 give x
			// 8 and width 24.
			return new Rect(x - margin, y - margin, width + (2 * margin), height + (2 * margin));
		}
	}
}
