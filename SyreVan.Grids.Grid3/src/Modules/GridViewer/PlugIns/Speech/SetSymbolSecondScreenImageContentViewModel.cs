/*
 * Gives a switch cell whose picture shows whether symbols are shown on the second screen, as the
 * computer session plug-in reports. Symbol is recomputed on each read. A
 * SecondScreenSymbolsChanged event from the plug-in becomes a Symbol property change, so the cell
 * refreshes its picture.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    public class SetSymbolSecondScreenImageContentViewModel : SwitchSymbolContentViewModelBase
    {
        private readonly ComputerSessionPlugIn _computerSessionPlugin;

        public static ICellCaptionAndImageContentViewModel Create(
            ComputerSessionPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            // Like the status cell, a missing model passes null caption-and-image content to the
            // base class.
            return new SetSymbolSecondScreenImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);
        }

        public override ISymbol Symbol
        {
            get
            {
                // Returns the "off" picture only when a plug-in is present and says symbols are
                // hidden; a null plug-in always yields the "on" picture.
                if (_computerSessionPlugin != null && !_computerSessionPlugin.ShowSymbolsOnSecondScreen())
                {
                    return new LibrarySymbol("[GRID3X]second_screen_symbols_off.wmf");
                }
                return new LibrarySymbol("[GRID3X]second_screen_symbols_on.wmf");
            }
        }

        public SetSymbolSecondScreenImageContentViewModel(ComputerSessionPlugIn computerSessionPlugin, CaptionAndImageCellContent model) : base(model)
        {
            if(computerSessionPlugin != null)
            {
                _computerSessionPlugin = computerSessionPlugin;

                // Registered with its matching removal so disposal detaches it; no plug-in means
                // no subscription.
                AddDisposableEventHandler<EventHandler>(h => _computerSessionPlugin.SecondScreenSymbolsChanged += h,
                    h => _computerSessionPlugin.SecondScreenSymbolsChanged -= h,
                    (o, args) => NotifyOfPropertyChange(nameof(Symbol)));
            }
        }

    }
}
