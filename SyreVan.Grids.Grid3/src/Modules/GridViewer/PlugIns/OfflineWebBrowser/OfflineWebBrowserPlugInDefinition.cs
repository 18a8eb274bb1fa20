/*
 * Declares the OfflineWebBrowser plug-in for the desktop, iOS and one further plug-in set, not for
 * all sets. The constructor registers the whiteboard live cell. Its factory builds an
 * OfflineWebBrowserLiveCellViewModel with the fixed id "whiteboard", the whiteboard cell info, and
 * the style and caption from the creation parameters. The constructor then attaches the command
 * handler. Each grid viewer gets a new OfflineWebBrowserPlugIn, and the given plug-in state is not
 * used.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser
{
    public class OfflineWebBrowserPlugInDefinition : PlugInDefinitionBase<OfflineWebBrowserPlugIn>
    {
        public OfflineWebBrowserPlugInDefinition()
        {
            RegisterLiveCell(WhiteboardLiveCellInfo.Instance, (plugIn, parameters) => new OfflineWebBrowserLiveCellViewModel(WhiteboardLiveCellInfo.Instance.CellSubType, "whiteboard",
                WhiteboardLiveCellInfo.Instance, plugIn, parameters.Style, parameters.Model?.CaptionAndImage));

            CommandHandler = new OfflineWebBrowserCommandHandler(this);
        }

        public override string ID => "OfflineWebBrowser";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new OfflineWebBrowserPlugIn(this, gridViewer);
        }

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.MedicareBionics;
    }
}
