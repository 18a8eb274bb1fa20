using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;

/// <summary>
/// The content of a live cell: a cell of a plug-in that shows what the plug-in holds (its sub-type names the kind of
/// live cell, its sub-sub-type the item). A default shape, where given, is forced on the cell's background.
/// </summary>
public class LiveCellContentViewModel : CellContentViewModel
{
    public LiveCellContentViewModel(
        string cellSubType,
        string cellSubSubType,
        CellBackgroundShape? defaultShape,
        CellStyleContentViewModel styleContent,
        ICellCommandsContentViewModel commandsContent,
        ICellCaptionAndImageContentViewModel captionAndImageContent,
        CellParametersViewModel cellParameters = null)
        : base(CellType.LiveCell, cellSubType, cellSubSubType, captionAndImageContent, styleContent, commandsContent, cellParameters)
    {
        if (defaultShape.HasValue)
        {
            styleContent?.ForceBackgroundShape(defaultShape.Value);
        }
    }
}
