/*
 * Declares the WebBrowser plug-in for the grid viewer and creates WebBrowserPlugIn instances from
 * saved state. It registers the browser page workspace, a page-title live cell, the favourites and
 * links auto-content cells, and the command handler.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.LiveCells;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public class WebBrowserPlugInDefinition : PlugInDefinitionBase<WebBrowserPlugIn>

    {
        /// <summary>
        /// A constant, so other code in the assembly can reuse the same platform set, which is
        /// desktop and iOS.
        /// </summary>
        internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS;

        public WebBrowserPlugInDefinition()
        {
            // Workspaces
            RegisterWorkspace(
                BrowserWorkspaceInfo.Instance,
                (plugIn, parameters) => new WebBrowserPageViewModel(plugIn, parameters)
            );

            RegisterLiveCell(PageTitleLiveCellInfo.Instance, WebBrowserPageTitleViewModel.Create);

            // Favourites registers a factory for its content source as well as sample content,
            // whereas links registers only sample content.
            RegisterAutoContentCell(
                FavouritesAutoContentInfo.Instance,
                InternetFavouritesAutoContentSource.CreateSampleContent,
                () => new InternetFavouritesAutoContentSource());

            RegisterAutoContentCell(
                LinksAutoContentInfo.Instance,
                InternetLinksAutoContentSource.CreateSampleContent);

            CommandHandler = new WebBrowserCommandHandler(this);
        }

        /// <summary>
        /// Must be unique.
        /// </summary>
        public override string ID
        {
            get { return "WebBrowser"; }
        }

        /// <param name="gridViewer">This may be null in cases where the plug-in is created to be used as a PlugInCellContentSource</param>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // Saved state must be a WebBrowserPlugInState or null, because any other type fails
            // the cast.
            return new WebBrowserPlugIn(this, gridViewer, (WebBrowserPlugInState)plugInState);
        }

        public override EnabledPlugInSet AvailablePlugInSet
        {
            get { return _availablePlugInSet; }
        }
    }
}
