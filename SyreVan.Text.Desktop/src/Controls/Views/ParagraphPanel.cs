/*
 * Lays out symbol-run children in lines the way words flow in a paragraph. Measure wraps the
 * children greedily into _lines using the width left after a margin on each side, and Arrange
 * places the runs from those same lines, so it relies on a prior Measure. The margin comes from
 * the default text metrics and depends on the inherited ShowSymbols flag. Arrange also writes each
 * run's line index into its view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using SyreVan.Drawing;
using SyreVan.Text.Controls.Framework.Converters;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using TextAlignment = System.Windows.TextAlignment;

namespace SyreVan.Text.Controls.Views
{
	public class ParagraphPanel : Panel
	{
		public static readonly DependencyProperty TextAlignmentProperty =
			DependencyProperty.Register(nameof(TextAlignment), typeof(TextAlignment), typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(TextAlignment.Left, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// An inherited attached flag, true by default, that makes the baseline margin four times
		/// larger.
		/// </summary>
		public static readonly DependencyProperty ShowSymbolsProperty =
			DependencyProperty.RegisterAttached("ShowSymbols", typeof(bool), typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Filled by Measure and read by Arrange.
		/// </summary>
		readonly List<List<ISymbolRunView>> _lines = new List<List<ISymbolRunView>>();

		public SymbolTextViewModelBase ViewModel => DataContext as SymbolTextViewModelBase;

		protected override Size MeasureOverride(Size availableSize)
		{
			return MeasureImpl(availableSize.ToCommonSize()).ToWpfSize();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			return ArrangeImpl(finalSize.ToCommonSize(), TextAlignment.ToPlatformTextAlignment(), TextWrapping.ToPlatformTextWrapping()).ToWpfSize();
		}

		static ParagraphPanel()
		{
			// Font size, family and foreground are set to affect measure, so changing any of them
			// rewraps the lines.
			SymbolTextBlockView.TextWrappingProperty.AddOwner(typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(TextWrapping.WrapWithOverflow, FrameworkPropertyMetadataOptions.AffectsMeasure));

			TextBlock.FontSizeProperty.OverrideMetadata(typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(TextBlock.FontSizeProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

			TextBlock.FontFamilyProperty.OverrideMetadata(typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(TextBlock.FontFamilyProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure));

			TextBlock.ForegroundProperty.OverrideMetadata(typeof(ParagraphPanel),
				new FrameworkPropertyMetadata(TextBlock.ForegroundProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure));
		}

		public TextWrapping TextWrapping
		{
			get => (TextWrapping)GetValue(SymbolTextBlockView.TextWrappingProperty);
			set => SetValue(SymbolTextBlockView.TextWrappingProperty, value);
		}

		public TextAlignment TextAlignment
		{
			get => (TextAlignment)GetValue(TextAlignmentProperty);
			set => SetValue(TextAlignmentProperty, value);
		}

		public static bool GetShowSymbols(DependencyObject obj)
		{
			return (bool)obj.GetValue(ShowSymbolsProperty);
		}

		public static void SetShowSymbols(DependencyObject obj, bool value)
		{
			obj.SetValue(ShowSymbolsProperty, value);
		}

		/// <summary>
		/// The margin scales the descent; with height 20 and baseline 16 it is 8 when symbols are
		/// shown and 2 otherwise.
		/// </summary>
		public static double GetBaselineMargin(PlatformFormattedText textMetrics, bool showSymbols) => (showSymbols ? 2 : 0.5) * (textMetrics.Height - textMetrics.Baseline);
		double BaselineMargin => GetBaselineMargin(TextRunView.GetFormattedText(this, new TextStyle(), null), GetShowSymbols(this));

		Common.Size MeasureImpl(Common.Size availableSize) => MeasureImpl(availableSize, BaselineMargin, _lines, Children.Cast<ISymbolRunView>());

		static Common.Size MeasureImpl(Common.Size availableSize, double baselineMargin, List<List<ISymbolRunView>> lines, IEnumerable<ISymbolRunView> children)
		{
			List<ISymbolRunView> line = new List<ISymbolRunView>();
			double currentWidth = 0;

			double lineMargin = 2 * baselineMargin;
			lines.Clear();
			lines.Add(line);
			// Children are measured with both side margins removed, floored at 0, and with
			// unlimited height.
			Common.Size measureSize = new Common.Size(System.Math.Max(0, availableSize.Width - lineMargin), double.PositiveInfinity);
			foreach (ISymbolRunView child in children)
			{
				child.Measure(measureSize);
				double childWidth = child.DesiredSize.Width;
				// A run that overflows starts a new line unless its model text is a single space;
				// a space stays at the end of the current line even past the width.
				if (currentWidth + childWidth > measureSize.Width)
				{
					if (((SymbolRunViewModel)child.DataContext).ModelObject.Text != " ")
					{
						// If the first child alone is too wide, the empty first line is left
						// behind, and RemoveAll drops it.
						lines.Add(line = new List<ISymbolRunView>());
						currentWidth = 0;
					}
				}
				line.Add(child);
				currentWidth += childWidth;
			}
			lines.RemoveAll(line => line.Count == 0);
			// With margin 8, two lines whose tallest runs are 20 and 24 give a height of 36 + 40 =
			// 76, and the width is capped at availableSize.
			return new Common.Size(
				lines.Count == 0 ? 0 : System.Math.Min(availableSize.Width, lineMargin + lines.Max(line => line.Sum(child => child.DesiredSize.Width))),
				lines.Sum(line => lineMargin + line.Max(child => child.DesiredSize.Height)));
		}

		Common.Size ArrangeImpl(Common.Size finalSize, PlatformTextAlignment alignment, Text.Controls.Framework.PlatformTextWrapping textWrapping) => ArrangeImpl(finalSize, alignment, textWrapping, BaselineMargin, _lines);

		static Common.Size ArrangeImpl(Common.Size finalSize, PlatformTextAlignment alignment, Text.Controls.Framework.PlatformTextWrapping textWrapping, double baselineMargin, List<List<ISymbolRunView>> lines)
		{
			bool noWrap = textWrapping == Text.Controls.Framework.PlatformTextWrapping.NoWrap;

			// Each line advances by its height plus two margins, which matches the height Measure
			// reported.
			double lineTop = baselineMargin;
			foreach (List<ISymbolRunView> line in lines)
			{
				double lineLeft = 0;
				double lineHeight = line.Max(item => item.DesiredSize.Height);
				for (int i = 0; i < line.Count; i++)
				{
					ISymbolRunView child = line[i];

					if (child.DataContext is SymbolRunViewModel viewModel)
						viewModel.ParagraphLine = lines.IndexOf(line);

					double childLeft = 0;
					double childWidth = child.DesiredSize.Width;
					PlatformTextAlignment lineAlignment = alignment;
					// With unbounded width or no wrapping, the line is always left-aligned.
					if (double.IsPositiveInfinity(finalSize.Width) || noWrap)
						lineAlignment = PlatformTextAlignment.Left;

					// Justify falls back to left for a line with a single run and for the last
					// line.
					if (lineAlignment == PlatformTextAlignment.Justify && line.Count < 2)
						lineAlignment = PlatformTextAlignment.Left;

					if (lineAlignment == PlatformTextAlignment.Justify && lines.Last() == line)
						lineAlignment = PlatformTextAlignment.Left;

					switch (lineAlignment)
					{
						case PlatformTextAlignment.Left:
							childLeft = baselineMargin + line.Take(i).Sum(c => c.DesiredSize.Width);
							break;
						case PlatformTextAlignment.Right:
							// The run's right edge is placed one margin from the right edge, after
							// the widths of this run and those after it.
							childLeft = finalSize.Width - baselineMargin - line.Skip(i).Sum(c => c.DesiredSize.Width);
							break;
						case PlatformTextAlignment.Center:
							// Centring ignores the margin and centres the line's total width.
							childLeft = line.Take(i).Sum(c => c.DesiredSize.Width) + ((finalSize.Width - line.Sum(c => c.DesiredSize.Width)) / 2);
							break;
						case PlatformTextAlignment.Justify:
							// Spare width is split over the gaps between runs; a width of 216 with
							// margin 8 and four runs totalling 170 gives gaps of 10.
							double justifiedAdvance = ((finalSize.Width - (2 * baselineMargin)) - line.Sum(c => c.DesiredSize.Width)) / (line.Count - 1);
							childLeft = baselineMargin + line.Take(i).Sum(c => c.DesiredSize.Width) + (line.IndexOf(child) * justifiedAdvance);
							// End runs are widened by half a gap and inner runs by a full gap, so
							// the run slots cover the spaces between them.
							if (i == 0 || i == line.Count - 1)
								childWidth += justifiedAdvance / 2;
							else
								childWidth += justifiedAdvance;
							break;
						default:
							// Any other alignment value throws.
							throw new System.NotImplementedException();
					}

					child.Arrange(new Common.Rect(childLeft, lineTop, childWidth, lineHeight));
					child.UpdateCursor();
					lineLeft += child.DesiredSize.Width;
				}
				lineTop += lineHeight + baselineMargin + baselineMargin;
			}
			// Justified content reports the full width; height here uses the runs' actual heights.
			return new Common.Size(
				lines.Count == 0 ? 0 : (alignment == PlatformTextAlignment.Justify ? finalSize.Width : System.Math.Min(finalSize.Width, 2 * baselineMargin + lines.Max(line => line.Sum(child => child.ActualWidth)))),
				lines.Sum(line => 2 * baselineMargin + line.Max(child => child.ActualHeight)));
		}
	}
}
