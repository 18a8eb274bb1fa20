/*
 * Cell content for a live cell that shows a locally cached web page. It keeps the cell info and
 * the query keys that info lists. On demand, it builds the page address from the data store's
 * offline browser cache folder plus the info's entry point. It then appends a query string that
 * the owning plug-in assembles from the values stored so far.
 */
using System;
using System.IO;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser
{
    public class OfflineWebBrowserLiveCellViewModel : LiveCellContentViewModel
    {
        private readonly IOfflineWebBrowserLiveCellInfo _cellInfo;
        private readonly string[] _queryParameterKeys;

        public OfflineWebBrowserPlugIn PlugIn { get; }

        public OfflineWebBrowserLiveCellViewModel(string cellSubType, string id, IOfflineWebBrowserLiveCellInfo cellInfo, OfflineWebBrowserPlugIn plugIn, CellStyleContentViewModel styleContent, CaptionAndImageCellContent captionAndImageContent)
            : base(cellSubType, id, CellBackgroundShape.Rectangle, styleContent, new CellFixedCommandsContentViewModel(), new CellFixedCaptionAndImageContentViewModel(captionAndImageContent))
        {
            PlugIn = plugIn;
            _cellInfo = cellInfo;
            _queryParameterKeys = cellInfo.QueryParameters;
        }

        public Uri GetResourcePath()
        {
            // If EntryPoint is itself rooted, Path.Combine drops the cache folder and uses
            // EntryPoint alone.
            string path = Path.Combine(GridApp.DataStore.GetPath(ArchiveContentType.OfflineWebBrowserCache), _cellInfo.EntryPoint);

            // For example, with keys {"a","b"} and stored values a=1 and b=x, the query becomes
            // a=1&b=x. With nothing stored for those keys, the query is empty.
            var builder = new UriBuilder(new Uri(path))
            {
                Query = PlugIn.ConstructQueryParameterString(_queryParameterKeys)
            };
            return builder.Uri;
        }

        public string GetCacheFolderName()
        {
            return _cellInfo.CacheFolderName;
        }
    }
}
