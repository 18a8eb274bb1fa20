/*
 * Splits a symbol text block into printed pages for WPF's document paginator. The constructor
 * builds one view, waits for dispatcher idle so its bindings apply, and lays it out at the
 * printable width with unlimited height. It then collects the vertical bounds of every run in
 * every ParagraphPanel and packs them greedily into page bands. GetPage clips and shifts that same
 * shared view to the requested band, so every page returned is the one view repositioned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.Controls.Views;
using SyreVan.UI;

namespace SyreVan.Text.Controls
{
	public class SymbolTextPaginator : DocumentPaginator
	{
		readonly SymbolTextBlockView _view;
		/// <summary>
		/// Maps each page index to its top and bottom in view coordinates; keys run from 0 with no
		/// gaps.
		/// </summary>
		readonly Dictionary<int, Vertical> _pageSizes;
		readonly Size _pageSize;
		readonly Rect _printableArea;

		public SymbolTextBlockView GetView() => _view;

		public override bool IsPageCountValid => true;

		public override int PageCount => _pageSizes.Count;

		public override IDocumentPaginatorSource? Source => null;

		public override Size PageSize
		{
			get => _pageSize;
			set => throw new NotImplementedException();
		}

		public SymbolTextPaginator(SymbolTextBlockViewModel viewModel, Size printableArea, double fontSize, FlowDirection flowDirection, double marginPixels = 50)
		{
			_pageSize = printableArea;
			// The margin is taken off all four sides; an 800 by 1000 page with margin 50 gives a
			// 700 by 900 area at (50, 50).
			_printableArea = new Rect(
				marginPixels,
				marginPixels,
				printableArea.Width - (2 * marginPixels),
				printableArea.Height - (2 * marginPixels));

			_pageSizes = new Dictionary<int, Vertical>();

			_view = new SymbolTextBlockView
			{
				FontSize = fontSize,
				FlowDirection = flowDirection,
				SymbolText = viewModel,
				Style = Application.Current.FindResource(typeof(SymbolTextBlockView)) as Style
			};

			// wait for binding on properties to do its work
			_view.Dispatcher.Invoke(() => { }, DispatcherPriority.ApplicationIdle);

			ArrangeView();

			// wait for binding on properties to do its work
			_view.Dispatcher.Invoke(() => { }, DispatcherPriority.ApplicationIdle);

			// Each run's zero-width height box is mapped into view coordinates, and Distinct
			// merges runs that share the same top and bottom.
			List<Vertical> paginationBoundaries = _view.Items
				.Cast<object>()
				.Select(i => _view.ItemContainerGenerator.ContainerFromItem(i))
				.Select((DependencyObject c) => c.FindChild<ParagraphPanel>())
				.SelectMany((ParagraphPanel c) => c.Children.Cast<FrameworkElement>())
				.Select((FrameworkElement e) => e.TransformToVisual(_view).TransformBounds(new Rect(0, 0, 0, e.ActualHeight)))
				.Select((Rect r) => new Vertical { Top = r.Top, Bottom = r.Bottom })
				.Distinct()
				.OrderBy(l => l.Top)
				.ToList();

			// An empty document still yields one empty page, so PageCount is 1.
			if (!paginationBoundaries.Any())
			{
				_pageSizes.Add(0, default);
				return;
			}

			// Index -1 is never a key, so the first line always opens page 0.
			int page = -1;
			foreach (Vertical line in paginationBoundaries)
			{
				// A line joins the current page while its bottom stays within page top plus
				// printable height; at height 900, a line spanning 870–910 on a page starting at 0
				// opens a new page at 870.
				if (_pageSizes.ContainsKey(page) && line.Bottom <= (_pageSizes[page].Top + _printableArea.Height))
				{
					_pageSizes[page] = new Vertical { Top = _pageSizes[page].Top, Bottom = Math.Max(_pageSizes[page].Bottom, line.Bottom) };
					continue;
				}
				_pageSizes.Add(++page, new Vertical() { Top = line.Top, Bottom = line.Bottom });
			}
		}

		public override DocumentPage GetPage(int pageNumber)
		{
			Vertical size = _pageSizes[pageNumber];
			// The clip keeps only this page's band, and the translation lifts that band to the top
			// of the printable area.
			_view.Clip = new RectangleGeometry(new Rect(0, size.Top, _printableArea.Width, size.Bottom - size.Top));
			_view.RenderTransform = new TranslateTransform(0, -size.Top);
			ArrangeView();
			return new DocumentPage(_view, PageSize, Rect.Empty, Rect.Empty);
		}

		private void ArrangeView()
		{
			_view.Measure(new Size(_printableArea.Width, double.PositiveInfinity));
			_view.Arrange(new Rect(_printableArea.Location, new Size(_printableArea.Width, _view.DesiredSize.Height)));
			_view.UpdateLayout();
		}

		private struct Vertical
		{
			public double Top;
			public double Bottom;

			public override string ToString()
			{
				return $"Top: {Top}, Bottom: {Bottom}";
			}
		}
	}
}
