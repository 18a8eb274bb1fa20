/*
 * Renders to a byte array at a given width and height. It draws either a whole grid, from any
 * ISupportsThumbnailGeneration, with or without its hidden cells, or a single symbol over a
 * background colour. Renderers are disposable.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Storage.Folders.Grids;
using SyreVan.Grids.Grid3.Framework.Timelines;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Sync;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public interface IGridThumbnailRenderer : IDisposable
{
	byte[] Render(ISupportsThumbnailGeneration gridViewModel, bool showHiddenCells, int width, int height);
	byte[] ConvertLibrarySymbolToBitmap(Color backgroundColor, ISymbol symbol, int width, int height);
}
