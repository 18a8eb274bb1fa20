/*
 * Delegates that a plug-in of type T supplies to build cell content from fabrication parameters:
 * caption-and-image content and general content for live cells, and content for workspace cells.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public delegate ICellCaptionAndImageContentViewModel LiveCellContentFabrication<T>(T plugIn, LiveCellFabricationParameters parameters) where T : IPlugIn;
public delegate CellContentViewModel LiveCellFabrication<T> (T plugIn, LiveCellFabricationParameters parameters) where T : IPlugIn;
public delegate WorkspaceCellContentViewModel WorkspaceFabrication<T>(T plugIn, WorkspaceFabricationParameters parameters) where T : IPlugIn;
