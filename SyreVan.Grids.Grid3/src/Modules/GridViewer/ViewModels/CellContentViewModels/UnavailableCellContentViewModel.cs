/*
 * Cell content for a cell that cannot be shown: it pairs a blank fixed caption-and-image view
 * model with the given style and commands, and adds a warning text built from the cell's name.
 */
using SyreVan.Grids.Storage.Grid3.Grids;

using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels
{
    public class UnavailableCellContentViewModel : CellContentViewModel
    {
        public string UnavailableText { get; private set; }

        public UnavailableCellContentViewModel(
            CellType cellType,
            string cellSubType,
            string cellSubSubType,
            string cellName,
            CellStyleContentViewModel styleContent,
            ICellCommandsContentViewModel commandsContent)
            : base(cellType, cellSubType, cellSubSubType, new CellFixedCaptionAndImageContentViewModel(new CaptionAndImageCellContent()), styleContent, commandsContent)
        {
            // The cell name is formatted into the shared not-available warning text.
            UnavailableText = string.Format(NotAvailableCommandParametersViewModel.NotAvailableCommandWarning, cellName);
        }
    }
}
