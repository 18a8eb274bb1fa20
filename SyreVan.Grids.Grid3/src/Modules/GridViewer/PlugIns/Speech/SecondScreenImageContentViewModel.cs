/*
 * Gives a switch cell whose picture shows whether the computer session plug-in reports the second
 * screen as on. Symbol is computed afresh on each read. The constructor subscribes to
 * SecondScreenStatusChanged and re-raises it as a Symbol property change, so bound views read the
 * picture again.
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
    public class SecondScreenImageContentViewModel : SwitchSymbolContentViewModelBase
    {
        private readonly ComputerSessionPlugIn _computerSessionPlugin;

        public static ICellCaptionAndImageContentViewModel Create(
            ComputerSessionPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            // A null model passes null caption-and-image content on to the base class.
            return new SecondScreenImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage);
        }

        public override ISymbol Symbol
        {
            get
            {
                // The "off" picture appears only when a plug-in exists and reports the screen off;
                // with no plug-in the "on" picture is shown.
                if (_computerSessionPlugin != null && !_computerSessionPlugin.IsSecondScreenOn())
                {
                    return new LibrarySymbol("[GRID3X]partner_display_off.wmf");
                }
                return new LibrarySymbol("[GRID3X]partner_display_on.wmf");
            }
        }

        public SecondScreenImageContentViewModel(ComputerSessionPlugIn computerSessionPlugin, CaptionAndImageCellContent model) : base(model)
        {
            if(computerSessionPlugin != null)
            {
                _computerSessionPlugin = computerSessionPlugin;

                // The subscription is removed when the view model is disposed; without a plug-in
                // nothing is subscribed and the picture never changes.
                AddDisposableEventHandler<EventHandler>(h => _computerSessionPlugin.SecondScreenStatusChanged += h,
                    h => _computerSessionPlugin.SecondScreenStatusChanged -= h,
                    (o, args) => NotifyOfPropertyChange(nameof(Symbol)));
            }
        }

    }
}
